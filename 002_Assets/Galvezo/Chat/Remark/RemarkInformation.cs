/*
 * One chat list entry that can be reused for different messages. Set destroys any previous
 * content, builds the own or other variant by category, and binds its button to the onClick event.
 * It then waits one frame before copying the content's height into the layout element. Date
 * separators use GetDateString, which labels the current and the previous day specially.
 */
using System;
using System.Collections;
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat.Remark
{
    public class RemarkInformation : MonoBehaviour
    {
        [SerializeField]
        private LayoutElement layoutElement;
        [SerializeField]
        private NormalRemarkContent ownRemarkPrefab;
        [SerializeField]
        private NormalRemarkContent otherRemarkPrefab;
        [SerializeField]
        private RecruitQuestContent ownRecruitQuestPrefab;
        [SerializeField]
        private RecruitQuestContent otherRecruitQuestPrefab;
        [SerializeField]
        private SystemRemarkContent systemRemarkPrefab;

        /// <summary>
        /// Null when the category is unhandled or the quest lookup failed; the height is then 0 and
        /// no click is bound.
        /// </summary>
        private IRemarkContent currentRemarkContent;

        /// <summary>
        /// Zero-padded hour and minute, e.g. 9 and 5 give "09:05".
        /// </summary>
        private const string timeFormat = "{0:D2}:{1:D2}";

        /// <summary>
        /// Starts as an empty delegate, so raising it without subscribers does not throw.
        /// </summary>
        public event Action<Message> onClick = (Message a) => {};

        public bool IsActive { get; set; }
        public string Id { get; private set; }
        public DateTime MessageTimeStamp { get; private set; }
        
        private NormalRemarkContent GenerateNormalContent(bool isOwn)
        {
            return Instantiate(isOwn ? ownRemarkPrefab : otherRemarkPrefab, transform, false);
        }

        private RecruitQuestContent GenerateRecruitContent(bool isOwn)
        {
            return Instantiate(isOwn ? ownRecruitQuestPrefab : otherRecruitQuestPrefab, transform, false);
        }

        private SystemRemarkContent GenerateSystemContent()
        {
            return Instantiate(systemRemarkPrefab, transform, false);
        }
        
        public void Set(Message msg)
        {
            IsActive = true;
            Id = msg.Id;
            MessageTimeStamp = msg.Timestamp;
            var dateTimeString = string.Format(timeFormat, msg.Timestamp.Hour, msg.Timestamp.Minute);

            if(currentRemarkContent != null)
            {
                currentRemarkContent.Destroy();
                currentRemarkContent = null;
            }
            
            switch(msg.Category)
            {
            case MessageCategory.Message:
            case MessageCategory.Stamp:
            {
                var content = GenerateNormalContent(msg.IsOwn);
                content.Setup(msg.body.message.speakerName, msg.body.message.speakerMasterId, msg.Category, msg.body.message.body, dateTimeString);
                currentRemarkContent = content;
            }
                break;
            case MessageCategory.RecruitQuest:
            {
                // An unknown quest id leaves no content, so the entry collapses to zero height.
                var questSetting = Locator.Instance.Quest.GetOrDefault(new SolteRex.QuestID(msg.body.recruitQuest.questId));
                if(questSetting != null)
                {
                    var content = GenerateRecruitContent(msg.IsOwn);
                    content.Setup(msg.body.recruitQuest.speakerName, msg.body.recruitQuest.speakerMasterId, questSetting, dateTimeString);
                    currentRemarkContent = content;
                }
            }
                break;
            case MessageCategory.Date:
            {
                var content = GenerateSystemContent();
                var dateString = GetDateString(msg.Timestamp);
                content.Setup(dateString);
                currentRemarkContent = content;
            }
                break;
            case MessageCategory.System:
            {
                var content = GenerateSystemContent();
                content.Setup(msg.body.system.body);
                currentRemarkContent = content;
            }
                break;
            default:
                break;
            }
            
            // Started before the button is bound, but it runs a frame later, after text layout has
            // produced a preferred height.
            StartCoroutine( AdjustHeight() );

            var btn = currentRemarkContent != null ? currentRemarkContent.Button : null;
            if(btn != null)
            {
                // Listeners are cleared first so a reused entry does not also raise the previous
                // message.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(() => onClick(msg));
            }
        }

        private IEnumerator AdjustHeight()
        {
            yield return null;    // Wait a frame.
            // Reading Height on a normal row also resizes its background.
            layoutElement.minHeight = currentRemarkContent != null ? currentRemarkContent.Height : 0.0f;
        }

        /// <summary>
        /// diff.Days counts whole elapsed 24-hour periods, not calendar days. A message at 23:00
        /// seen at 01:00 still gets the same-day label. Beyond one day, the date shown is now minus
        /// those whole days, e.g. 60 hours back gives now minus 2 days, formatted in the current
        /// culture's short date.
        /// </summary>
        private string GetDateString(DateTime date)
        {
            var now = Utility.TimeSynchronizer.Now;

            // Timestamps ahead of the synchronized clock get an empty label.
            if(now < date)
            {
                return string.Empty;
            }
            
            var diff = now - date;
            if(diff.Days == 0)
            {
                return "今日";
            }
            
            if(diff.Days == 1)
            {
                return "昨日";
            }

            var ret = (now - TimeSpan.FromDays(diff.Days)).ToShortDateString();

            return ret;
        }
    }
}
