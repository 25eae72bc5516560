/*
 * Lists every quest ID from the Locator's quest master in two button columns: categories, and the
 * quests of the selected category. Start builds the category map and buttons, then selects the
 * first category. Clicking a quest of Battle type starts it through the lobby controller given by
 * SetSceneController. Any other type plays its skit, restores the lobby BGM and reports completion
 * to the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.DebugCommand
{
    public class QuestSelectDebugWindow : MonoBehaviour
    {
        // 必要なもの
        [SerializeField]
        private Button buttonPrefab;
        [SerializeField]
        private ScrollRect categoryScroll;
        [SerializeField]
        private ScrollRect questScroll;
        private const string etceteraTitle = "その他";

        private Scene.Lobby.Controller sceneController;

        /// <summary>
        /// Maps each category key to its quest IDs, sorted by ID string. The map is replaced
        /// wholesale in SetQuestButton.
        /// </summary>
        private Dictionary<string, List<SolteRex.QuestID>> map = new Dictionary<string, List<SolteRex.QuestID>>();

        public void SetSceneController(Scene.Lobby.Controller sceneController)
        {
            this.sceneController = sceneController;
        }

        private void Start()
        {
            SetQuestButton();
        }

        public void CloseWindow()
        {
            Destroy(gameObject);
        }

        private void SetQuestButton()
        {
            SolteRex.QuestID[] allQuests = Utility.Singleton<Locator>.Instance.Quest.GetAllQuestId();
            // The key is the second piece after splitting on '-' or '_', so "Quest_01_02" lands
            // under "01". A "Quest" ID with neither separator would make index [1] throw.
            var questQuests = allQuests.Where(x => x.Value.StartsWith("Quest"))
                .GroupBy(x => x.Value.Split(new[] { '-', '_' })[1]);
            // Every ID that does not start with "Quest" is grouped under the single "その他" key.
            var etceteraQuests = allQuests.Where(x => !x.Value.StartsWith("Quest"))
                .GroupBy(x => etceteraTitle);
            map = questQuests.Concat(etceteraQuests)
                .OrderBy(x => x.Key)
                .ToDictionary(k => k.Key, k => k.ToList());
            // The keys are copied to an array first, because assigning map[v] while enumerating
            // map.Keys would invalidate the enumerator.
            var values = map.Keys.ToArray();
            foreach(var v in values)
            {
                map[v] = map[v].OrderBy(x => x.Value).ToList();
            }

            foreach (var quest in map)
            {
                if (quest.Value.Any())
                {
                    InstantiateButton(quest.Key, categoryScroll.content, () => { OnSelectCategory(quest.Key); });
                }
            }

            // 業務的にQuest_01…はある程度増えていくので
            // スクロール等させず、表示確認したいが再生ごとにボタン押すのは手間という
            // デバッグツールの目的上ボタンを増やして行数を維持する形にしている
            categoryScroll.content.GetComponent<GridLayoutGroup>().constraintCount = map.Count;

            // Shows the first category's quests straight away. With no quest IDs, map is empty and
            // First throws.
            OnSelectCategory(map.First().Key);
        }

        private void InstantiateButton(string title, Transform parent, Action onClick)
        {
            Button button = Instantiate(buttonPrefab);
            button.transform.SetParent(parent, false);
            // The prefab must have a child named "Label" carrying a SyncText component.
            button.transform.Find("Label").GetComponent<UI.SyncText>().text = title;
            button.onClick.AddListener(() =>
            {
                onClick();
            });
        }

        private void OnSelectCategory(string category)
        {
            Transform root = transform.Find("ScrollView/Viewport/CommandList");
            // Clears the previous category's buttons. Destroy is deferred, so the child list does
            // not change while this loop walks it.
            foreach (Transform child in root)
            {
                Destroy(child.gameObject);
            }
            map[category].ForEach(x =>
            {
                var v = Utility.Singleton<Locator>.Instance.Message.GetNameOrDefault(x.Value);
                // The label shows the message-table name above the ID, for example
                // "name\nQuest_01_02". Only the ID is shown when no name is found.
                InstantiateButton(string.IsNullOrEmpty(v) ? x.Value : $"{v}\n{x.Value}", root, () => { OnClickQuest(x); });
            });
        }

        private void OnClickQuest(SolteRex.QuestID id)
        {
            QuestMasterSetting quest = Utility.Singleton<Locator>.Instance.Quest.GetOrDefault(id);
            // Only Battle-type quests go to StartQuest. Every other type is treated as a skit
            // using quest.skitId.
            if (quest.type == SolteRex.QuestType.Battle)
            {
                sceneController.StartQuest(id);
            }
            else
            {
                var director = new Skit.SkitDirector(quest.skitId, UI.Fader.Instance);
                // The steps run in order: Prepare, then open the skit window in its callback, then
                // Play. On finish, the lobby BGM is restarted and FinishSkitQuestRequest is sent.
                director.Prepare(() =>
                {
                    UI.Skit.SkitMainWindow skitWindow = Utility.SingletonMonoBehaviour<UI.Controller>.Instance
                        .AddWindow<UI.Skit.SkitMainWindow>(UI.WindowType.SkitWindow, UI.Layer.FrontBack);
                    director.Play(skitWindow, _ =>
                    {
                        string bgmName = Utility.Singleton<Locator>.Instance.General.LobbySetting.BgmName;
                        Utility.SingletonMonoBehaviour<Sound.SoundManager>.Instance.PlayBgm(bgmName);
                        var request = new Network.Rpc.FinishSkitQuestRequest { QuestId = id.Value };
                        Api.Requester.Send<Network.Rpc.FinishSkitQuestResponse>(request, OnRecieveFinishSkitQuestResult, OnRecieveFinishSkitQuestError, true);
                    });
                });
            }
        }

        private static void OnRecieveFinishSkitQuestResult(Network.Rpc.FinishSkitQuestResponse result)
        {
            // After the server confirms the skit quest, the bag data is refreshed so that any
            // items it granted appear.
            Models.Player.Player.Instance.BagInformation.Update();
        }

        private static void OnRecieveFinishSkitQuestError(Network.Rpc.RpcErrorException expection)
        {
            Debug.LogError(expection.Response.Content.Code);
        }
    }
}
