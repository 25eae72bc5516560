/*
 * Shows the player's character pieces as a filterable scrolling list and lets the player release a
 * character that is not yet released or awaken one that is, by spending pieces. On open it fetches
 * owned characters, then pieces, and builds a CharacterPieceModel from both plus the master
 * settings. Every redraw goes through UpdateFilterList, which asks the model for the filtered rows
 * and fills a pooled list of item views. Item taps reach Awaken, which picks the release or awaken
 * path and sends the request; on success a cut-in plays, then the server's new state is written
 * into the model and the list is redrawn. While a cut-in is pending, the lobby session's error
 * ignore flag is on; it is cleared when the cut-in finishes or fails to load.
 */
using System.Linq;
using Galvezo.Api;
using Galvezo.Generic;
using Galvezo.Network.Rpc;
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Utility;
using Galvezo.Asset;
using UniRx;
using AssetBundle = Galvezo.Asset.AssetBundle;

namespace Galvezo.UI.Piece
{
    public class PieceManageWindow : Window
    {
        [SerializeField] CharacterPieceItem itemPrefab;
        [SerializeField] ScrollRect scrollRect;
        [SerializeField] Toggle filterReleased;
        [SerializeField] Toggle filterNotYet;
        [SerializeField] Toggle filterRarity;
        [SerializeField] SyncText universalPieceCount;

        /// <summary>
        /// Pool of item views, grown in UpdateList and never shrunk; views beyond the current row
        /// count are only hidden, so later redraws can reuse them.
        /// </summary>
        readonly System.Collections.Generic.List<CharacterPieceItem> itemList = new System.Collections.Generic.List<CharacterPieceItem>();

        /// <summary>
        /// Assigned only in the inner callback of OnOpen, once both the character response and the
        /// piece response have arrived.
        /// </summary>
        CharacterPieceModel model;

        public override void OnOpen()
        {
            base.OnOpen();

            // The piece request is sent only after the character response arrives, so the model
            // can be built from both responses together.
            Requester.Send(
                new GetCharactersRequest(),
                (characterRes) =>
                {
                    Requester.Send(
                        new GetCharacterPiecesRequest(),
                        (result) =>
                        {
                            // Only master settings whose id starts with "Chr_" are handed to the
                            // model.
                            var masterSettings = Locator.Instance.Character.GetAllSetting().Where(x => x.id.StartsWith("Chr_")).ToArray();
                            this.model = new CharacterPieceModel(
                                masterSettings,
                                result.response.CharacterPieces,
                                characterRes.response.Characters,
                                result.response.UniversalPieceCount);

                            this.UpdateFilterList();
                        }
                    );
                });


            // Any toggle change rereads all three toggles, so the list reflects their combined
            // state rather than just the toggle that changed.
            filterReleased.onValueChanged.AddListener((_) => UpdateFilterList());
            filterNotYet.onValueChanged.AddListener((_) => UpdateFilterList());
            filterRarity.onValueChanged.AddListener((_) => UpdateFilterList());
        }

        public override void OnClose()
        {
            base.OnClose();
        }

        public override bool OnBackKey()
        {
            return true;
        }

        void UpdateFilterList()
        {
            var itemDatas =  model.GetFilteringData(filterReleased.isOn, filterNotYet.isOn, filterRarity.isOn);
            UpdateList(itemDatas);
        }

        void UpdateList(CharacterPieceModel.Item[] modelItems)
        {
            // Example: with 5 pooled views and 7 rows, two views are created; with 7 pooled views
            // and 3 rows, none are created and the loop below hides four.
            var incrementCount = modelItems.Length - itemList.Count;

            if (incrementCount > 0)
            {
                for (int i = 0; i < incrementCount; i++)
                {
                    var item = Instantiate(itemPrefab, scrollRect.content, false);
                    // Handlers are wired once, when a view is created; later Setup calls only
                    // change the data it displays.
                    item.RegisterEvent(
                        Awaken,
                        this.OpenCharacterDetail,
                        this.OpenDetailWindow);
                    this.itemList.Add(item);
                }
            }

            for (int i = 0; i < this.itemList.Count; i++)
            {
                var item = this.itemList[i];
                // True exactly when i is below the row count, so view i shows row i and every view
                // past the end is hidden.
                if (modelItems.Length >= (i + 1))
                {
                    item.gameObject.SetActive(true);
                    var value = modelItems[i];
                    item.Setup(
                        value.iconId,
                        value.rarity,
                        value.janekn,
                        value.nen,
                        value.piece,
                        value.NextRequiredCount,
                        this.model.UniversalPieceCount,
                        value.MaxLevel);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            universalPieceCount.text = this.model.UniversalPieceCount.ToString();
        }

        void OpenCharacterDetail(string pieceId)
        {
            // An owned character opens its detail with the player's data; otherwise the piece id
            // is used directly as the character master id.
            var character = this.model.FindCharacter(pieceId);
            if (character != null)
            {
                Controller.Instance.OpenCharacterDetailWindow(character);
            }
            else
            {
                Controller.Instance.OpenCharacterDetailWindow(new SolteRex.CharacterMasterId(pieceId));
            }
        }

        void OpenDetailWindow(string pieceId)
        {
            Controller.Instance.OpenItemDetailWindow(SolteRex.RewardType.CharacterPiece, new SolteRex.RewardID(pieceId), 0);
        }

        void Awaken(string pieceId)
        {
            // First throws if no row has this piece id, so the id must come from a row currently
            // held by the model.
            var data = this.model.Data.First(x => x.piece.Id == pieceId);
            var requiredPieceCount = data.NextRequiredCount;

            // Release counts only this character's own pieces, never universal ones, and is sent
            // without a confirmation dialog.
            if (!data.piece.IsReleased)
            {
                if (data.piece.Count < requiredPieceCount)
                {
                    return;
                }

                this.SendReleaseRequest(data.masterId);
            }
            else
            {
                int consume = 0;
                int consumeUniversal = 0;

                // Own pieces are spent first and universal pieces only fill the gap. Example: 10
                // required, 6 own and 5 universal gives consume 6 and consumeUniversal 4; with
                // only 3 universal the total of 9 falls short and nothing happens.
                if (requiredPieceCount <= data.piece.Count)
                {
                    consume = requiredPieceCount;
                }
                else if (requiredPieceCount <= ( data.piece.Count + this.model.UniversalPieceCount))
                {
                    consume = data.piece.Count;
                    consumeUniversal = requiredPieceCount - consume;
                }
                else
                {
                    return;
                }

                // The callback captures the counts computed above, so the request sends exactly
                // what the dialog showed; choosing no sends nothing.
                var window = Controller.Instance.AddWindow<AwakenConfirmationWindow>(WindowType.PieceAwakenConfirmation, Layer.FrontBack, true);
                window.Setup(
                    data.NextRequiredCount, 
                    consume, 
                    consumeUniversal, 
                    (select) => 
                    {
                        if (select)
                        {
                            this.SendAwakenRequest(data.masterId, consume, consumeUniversal);
                        }
                    });
            }
        }

        void SendReleaseRequest(string characterMasterId)
        {
            var request = new ReleaseCharacterRequest
            {
                CharacterId = characterMasterId,
            };
            Requester.Send(request, OnReceiveReleaseCharacterResult, OnReceiveError);
        }

        void SendAwakenRequest(string characterMasterId, int pieceCount, int universalPieceCount)
        {
            // Awakening is requested only for a character the model already holds, because
            // PlayAwakenDirection later reads its status before the awakening from the model.
            var value = this.model.FindCharacter(characterMasterId);

            if (value == null)
            {
                return;
            }
            var request = new AwakenCharacterRequest
            {
                CharacterId = characterMasterId,
                UseCharacterPieceCount = pieceCount,
                UseUniversalPieceCount = universalPieceCount,
            };
            Requester.Send(request, OnReceiveAwakenResult, OnReceiveError);
        }

        void OnReceiveReleaseCharacterResult(ReleaseCharacterResponse res)
        {
            var session = Galvezo.Network.LobbyServer.Session.Instance;
            // Turned on before the cut-in starts, and turned off in the cut-in's finish callback
            // or in OnDirectionLoadError.
            session.SetErrorIgnore(true);

            // The model update is passed as onOpen, which runs after the cut-in window opens or
            // after its load fails, so the list is redrawn in either case.
            PlayReleaseeDirection(res, () => 
            {
                this.model.UpdateCharacter(res.response.Character);
                this.model.UpdatePiece(res.response.CharacterPiece);
                this.UpdateFilterList();
            });
        }

        void OnReceiveAwakenResult(AwakenCharacterResponse res)
        {
            var session = Galvezo.Network.LobbyServer.Session.Instance;
            session.SetErrorIgnore(true);

            PlayAwakenDirection(res, () => 
            {
                // Own piece count, universal count and the character are all written back before
                // the list is redrawn.
                this.model.UpdatePiece(res.response.CharacterPiece);
                this.model.UpdateUniversalPieceCount(res.response.UniversalPieceCount);
                this.model.UpdateCharacter(res.response.Character);
                this.UpdateFilterList();
            });
        }

        void OnReceiveError(System.Exception e)
        {
            // Exceptions that are not RPC errors are not handled here; for RPC errors the response
            // code picks a debug log message, and codes not listed log nothing.
            if (e is RpcErrorException)
            {
                var code = (e as RpcErrorException).Response.Content.Code;

                if (code == "invalid")
                {
                    Debug.LogError("Error");
                }
                if (code == "released_character")
                {
                    Debug.LogError("すでに開放済みのキャラクター");
                }
                else if (code == "not_released_character")
                {
                    Debug.LogError("まだ解放されてないキャラ");
                }
                else if (code == "request_piece_lack" || code == "character_piece_lack"  || code == "universal_piece_lack" )
                {
                    Debug.LogError("かけらが足りない");
                }
                else if (code == "awaken_level_limit")
                {
                    Debug.LogError("既に覚醒レベル上限に達している");
                }
            }
        }

        void PlayReleaseeDirection(ReleaseCharacterResponse res, System.Action onOpen)
        {
            // Pushed here and popped once the prefab loads; either load failing pops it in
            // OnDirectionLoadError instead.
            Darken.Instance.Push();
            // The character voice is loaded before the cut-in prefab, and a failure at either
            // stage goes to OnDirectionLoadError.
            SoundLoader.LoadCharacterVoice(new SolteRex.CharacterMasterId(res.response.Character.MasterId), SoundPurpose.CharacterStrength)
                .Subscribe(_ =>
                {
                    AssetBundlePath bundle = new AssetBundlePath ("cutin/release");
                    AssetPath asset = new AssetPath ("Kaihou.prefab", true);

                    var directionPrefabLoader = AssetBundle.Loader.LoadAsync<GameObject>(bundle, asset, null, null);
                    // AddTo ties this subscription to the window's GameObject, so UniRx disposes
                    // it when that object is destroyed.
                    directionPrefabLoader.Subscribe(prefab => 
                    {
                        Darken.Instance.Pop();

                        var name = Locator.Instance.Message.GetNameOrDefault(res.response.Character.MasterId);
                        var directionWindow = Controller.Instance.AddWindow<CharacterReleaseDirection>(WindowType.PieceCharacterReleaseDirection, Layer.FrontBack, false);

                        directionWindow.Play(
                            prefab,
                            name,
                            new SolteRex.IconID(res.response.Character.Icon),
                            Deserializer.ToCharacterRarity(res.response.Character.Rarity),
                            res.response.Character.MasterId,
                            () => 
                            {
                                // Errors are handled again only once the cut-in has finished
                                // playing.
                                var session = Galvezo.Network.LobbyServer.Session.Instance;
                                session.SetErrorIgnore(false);
                            });
                        onOpen();
                    }, e => OnDirectionLoadError(onOpen))
                    .AddTo(gameObject);
                }, e => OnDirectionLoadError(onOpen));
        }

        /// <summary>
        /// Undoes the Darken push and the error ignore flag, then still runs onOpen, so the model
        /// and the list take in the server's result even without a cut-in.
        /// </summary>
        void OnDirectionLoadError(System.Action onOpen)
        {
            Darken.Instance.Pop();
            Galvezo.Network.LobbyServer.Session.Instance.SetErrorIgnore(false);
            onOpen();
        }

        void PlayAwakenDirection(AwakenCharacterResponse res, System.Action onOpen)
        {
            // Read from the model before onOpen writes the response into it; updating the model
            // first would make both status snapshots equal.
            var before = this.model.FindCharacter(res.response.Character.MasterId);
            var afterCharacter = res.response.Character;
            var beforeStatus = new Galvezo.Status.CommonStatus()
            {
                hp = before.Status.Hp,
                ap = before.Status.MaxAuraPoint,
                atk = before.Status.Attack,
                def = before.Status.Defense   
            };
            var afterStatus = new Galvezo.Status.CommonStatus()
            {
                hp = afterCharacter.Status.Hp,
                ap = afterCharacter.Status.MaxAuraPoint,
                atk = afterCharacter.Status.Attack,
                def = afterCharacter.Status.Defense   
            };

            Darken.Instance.Push();
            SoundLoader.LoadCharacterVoice(new SolteRex.CharacterMasterId(res.response.Character.MasterId), SoundPurpose.CharacterStrength)
                .Subscribe(_ =>
                {
                    AssetBundlePath bundle = new AssetBundlePath ("cutin/awaken");
                    AssetPath asset = new AssetPath ("Kakusei.prefab", true);

                    var directionPrefabLoader = AssetBundle.Loader.LoadAsync<GameObject>(bundle, asset, null, null);
                    directionPrefabLoader.Subscribe(prefab =>
                    {
                        Darken.Instance.Pop();

                        var directionWindow = Controller.Instance.AddWindow<CharacterAwakenDirection>(WindowType.PieceCharacterAwakenDirection, Layer.FrontBack, false);
                        directionWindow.Play(
                            prefab,
                            new SolteRex.IconID(res.response.Character.Icon),
                            beforeStatus,
                            afterStatus,
                            afterCharacter.AwakenLevel,
                            res.response.Character.MasterId,
                            () => 
                            {
                                var session = Galvezo.Network.LobbyServer.Session.Instance;
                                session.SetErrorIgnore(false);
                                // The mission notice is requested only after the cut-in finishes,
                                // and only when the response reports a mission achieved.
                                if (res.response.MissionAchieved)
                                {
                                    Controller.Instance.PopMissionAchiveNotice(0.5f);
                                }
                            });
                        onOpen();
                    }, e => OnDirectionLoadError(onOpen))
                    .AddTo(gameObject);
                }, e => OnDirectionLoadError(onOpen)).AddTo(gameObject);
        }
    }
}
