/*
 * Episode selection screen. OnOpen instantiates the background behind the other children and wires
 * the back button, so Setup, which colours that background, must come after OnOpen. Setup walks
 * info.items in order and matches each to a pre-placed child named Episode1, Episode2 and so on,
 * configuring released episodes and hiding the rest. A click reports the window's category
 * together with the episode id through onSelectEpisode. One frame later, AdjustScrollPosition
 * offsets the content by the rows above the selected index.
 */
namespace Galvezo.UI.QuestSelect
{
    using Galvezo.Network.Rpc;
    using Galvezo.Utility;
    using SolteRex;
    using System;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    class QuestEpisodeSelectWindow : Window
    {
        [SerializeField] QuestWindowBackground backgroundPrefab;
        [SerializeField] ScrollRect scrollRect;

        QuestWindowBackground background;

        Action onBack = 
            () => {};
        Action<QuestCategory, QuestEpisodeID> onSelectEpisode = 
            (QuestCategory a, QuestEpisodeID b) => {};

        public override void OnOpen()
        {
            background = Instantiate(backgroundPrefab, transform, false);
            // Made the first sibling so it renders beneath the window's other children.
            background.transform.SetAsFirstSibling();

            base.OnOpen();

            transform.Find("BackButton@button").GetComponent<Button>().onClick.AddListener(() =>
            {
                onBack();
            });
        }

        public override void OnClose()
        {
            base.OnClose();
        }

        public override void OnActivate()
        {
            base.OnActivate();
            this.gameObject.SetActive(true);
        }

        public override void OnInactivate()
        {
            base.OnInactivate();
            this.gameObject.SetActive(false);
        }

        public override bool OnBackKey()
        {
            onBack();
            return true;
        }

        public void RegisterEvent(Action onBack, Action<QuestCategory, QuestEpisodeID> onSelectEpisode)
        {
            this.onBack = onBack;
            this.onSelectEpisode = onSelectEpisode;
        }

        public void Setup(QuestCategory category, QuestSelectModel.EpisodeInfomation info)
        {
            background.SetColor(info.backgroundColor);

            var singleHeight = 0f;

            // Child names are 1-based: the first item maps to Episode1. count advances even when a
            // child is missing, so items and children stay aligned by position.
            var count = 1;
            foreach (var item in info.items)
            {
                var child = scrollRect.content.Find("Episode" + count);
                if (child != null)
                {
                    if (item.clearStatus.isRelease)
                    {
                        child.gameObject.SetActive(true);

                        var clearStatus = item.clearStatus;
                        var quest = child.GetComponent<QuestEpisodeItem>();
                        quest.Setup(item.id, clearStatus.isNew, clearStatus.isClear, clearStatus.isComplete, (id_) =>
                        {
                            onSelectEpisode(category, id_);
                        });
                    }
                    else
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                // The height comes from the first child found, including a hidden one, and is used
                // for every row.
                if (singleHeight == 0f && child != null)
                {
                    singleHeight = child.GetComponent<RectTransform>().sizeDelta.y;
                }

                count++;
            }

            StartCoroutine(AdjustScrollPosition(info.selectIndex, singleHeight));
        }

        IEnumerator AdjustScrollPosition(int index, float singleHeight)
        {
            // Waits one frame so the layout changes made in Setup have been applied before sizes
            // are read.
            yield return null;

            var layout = scrollRect.content.GetComponent<VerticalLayoutGroup>();

            var rootHeight = scrollRect.GetComponent<RectTransform>().sizeDelta.y;
            var contentHeight = scrollRect.content.GetComponent<RectTransform>().sizeDelta.y;

            // Largest scroll offset, never below 0: a viewport of 800 with content of 1200 gives
            // 400, and content of 600 gives 0.
            var max = Mathf.Clamp(contentHeight - rootHeight, 0, contentHeight - rootHeight);

            var pos = scrollRect.content.anchoredPosition;
            // Offset of the selected row: index 3, row height 150 and spacing 10 give 480, which
            // is clamped to 400 in the example above.
            var y = Mathf.Clamp(
                index * singleHeight + index * layout.spacing 
                , 0, max
            );
            scrollRect.content.anchoredPosition = new Vector2(pos.x, y);
        }
    }
}
