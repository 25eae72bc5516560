/*
 * A chat row for a text message or a stamp, showing speaker name, character icon and rarity frame,
 * time, and either the body text or the stamp. Setup chooses which child is visible by category.
 * Height is read by RemarkInformation a frame later to size the layout.
 */
using Galvezo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Chat.Remark
{
    internal class NormalRemarkContent : MonoBehaviour, IRemarkContent
    {        
        [SerializeField]
        private Image backgroundImage = null;
        [SerializeField]
        private Galvezo.UI.Button button = null;
        [SerializeField]
        private Text nameLabel = null;
        [SerializeField]
        private IconImage userImage = null;
        [SerializeField]
        private IconImage rarityFrame = null;
        [SerializeField]
        private Text body = null;
        [SerializeField]
        private IconImage stampImage = null;
        [SerializeField]
        private SyncText timeLabel = null;

        /// <summary>
        /// The getter also resizes the background to the height it returns. Message: 10 + max(80,
        /// |body y offset| + preferred text height). For offset -40 and a 30-pixel text, this gives
        /// 10 + 80 = 90. Stamp: 10 + |body y offset| + stamp height. Neither: 10.
        /// </summary>
        public float Height {
            get {
                float height = 10f;

                if(body.gameObject.activeSelf)
                {
                    height += Mathf.Max( 80f, Mathf.Abs(body.rectTransform.anchoredPosition.y) + body.preferredHeight );
                }
                else if(stampImage.gameObject.activeSelf)
                {
                    height += Mathf.Abs(body.rectTransform.anchoredPosition.y) + stampImage.rectTransform.sizeDelta.y;
                }
                
                backgroundImage.rectTransform.sizeDelta = new Vector2(backgroundImage.rectTransform.sizeDelta.x, height);
                return height;
            }
        }

        public Galvezo.UI.Button Button
        {
            get { return button; }
        }

        public void Setup(string speakerName, string masterId, MessageCategory category, string message, string time)
        {
            // Name and icon fields may be unassigned in a prefab, and are then skipped.
            if(nameLabel != null)
            {
                nameLabel.text = speakerName;
            }

            if(userImage != null)
            {
                var characterSetting = Locator.Instance.Character.GetOrDefaultMaster(masterId);
                // When no character master is found, the icon and the rarity frame keep their
                // previous sprites.
                if(characterSetting != null)
                {
                    userImage.Set(SolteRex.IconType.CharacterMaster, characterSetting.iconId);
                    rarityFrame.SetCharacterFrame(characterSetting.rarity);
                }
            }

            body.gameObject.SetActive(category == MessageCategory.Message);
            stampImage.gameObject.SetActive(category == MessageCategory.Stamp);
            if(category == MessageCategory.Message)
            {
                body.text = message;
            }
            else if(category == MessageCategory.Stamp)
            {
                // For stamps the message text is the stamp's icon id.
                stampImage.Set(SolteRex.IconType.Stamp, new SolteRex.IconID(message));
            }
            
            timeLabel.text = time;
        }

        public void Destroy()
        {
            // Listeners are removed before destruction so no click callback stays attached to this
            // button.
            button.onClick.RemoveAllListeners();
            GameObject.Destroy(gameObject);
        }
    }
}
