/*
 * Icon for character pieces with a count. It shows the character portrait, piece frame, rarity
 * stars and a formatted count, and forwards taps and long taps from the background's Button
 * through onSelect and onLongTap. Set by ID looks up the character master and passes on its icon
 * and rarity.
 */
using SolteRex;
using UnityEngine;
using Galvezo.UI;

namespace Galvezo.Icon
{
    /// <summary>
    /// カードの欠片アイコン
    /// </summary>
    internal class PieceIcon : MonoBehaviour
    {
        [SerializeField] private IconImage iconImage;
        [SerializeField] private IconImage iconBackGround;
        [SerializeField] private IconImage frameImage;
        [SerializeField] private RarityStar rarityStar;
        [SerializeField] private SyncText countText;

        private static readonly MessageId CountFormat = new MessageId("Msg_Common_7050");

        public event System.Action onSelect = () => {};
        public event System.Action onLongTap = () => {};
        private Button button;

        private void Start()
        {
            button = iconBackGround.GetComponent<Button>();
            // Without a Button on the background the icon still displays but raises no events.
            if (button == null)
            {
                return;
            }

            button.onClick.AddListener(() =>
            {
                onSelect();
            });
            button.onLongTap.AddListener(() =>
            {
                onLongTap();
            });
        }

        private void OnDestroy()
        {
            if (button == null)
            {
                return;
            }
            // Clears every listener on both button events.
            button.onClick.RemoveAllListeners();
            button.onLongTap.RemoveAllListeners();
        }


        public void Set(string characterId, int count)
        {
            // The master lookup result is used without a null check, so the ID must name a known
            // character.
            var master = Locator.Instance.Character.GetOrDefaultMaster(characterId);
            Set(master.iconId, master.rarity, count);
        }

        public void Set(IconID iconId, CharacterRarity rarity, int count)
        {
            this.iconImage.Set(IconType.Character, iconId, false, false);
            this.iconBackGround.SetCharacterBackground(false);
            this.frameImage.SetCharacterPieceFrame(false);
            rarityStar.Rarity = rarity;

            // The count is the only argument to CountFormat.
            this.countText.SyncFormat(CountFormat, count);
        }
        public void SetActiveCountText(bool active)
        {
            this.countText.gameObject.SetActive(active);
        }
    }
}
