/*
 * Draws one card row of the recycled list: an icon, badges for skill level-up and equipped, a
 * selection frame with its order number, and a disabled panel. While the row is selected, it also
 * shows a cursor that follows the icon. UpdateParameter applies a CardListParameter, RegisterEvent
 * sets where icon taps go, and SetAnchoredPosition places the row.
 */
using System;
using System.Collections;
using Galvezo.Icon;
using Galvezo.Utility;
using UnityEngine;

namespace Galvezo.UI.Strengthening.SkillCard
{
    /// <summary>
    /// リストのアイテムラベル
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    internal class StrengtheningCardListItem : MonoBehaviour, IRecycleLayoutElement<CardListParameter>
    {
        /// <summary>
        /// CardIconを生成するためのアイコンプレハブ
        /// </summary>
        [SerializeField]
        SkillCardIcon cardIconPrefab = default;

        /// <summary>
        /// スキルレベルアップ表示
        /// </summary>
        [SerializeField]
        GameObject skillLevelUp = default;

        /// <summary>
        /// 装備中表示
        /// </summary>
        [SerializeField]
        GameObject equippedText = default;

        /// <summary>
        /// 選択番号
        /// </summary>
        [SerializeField]
        SyncText selectedNumber = default;

        /// <summary>
        /// 選択枠
        /// </summary>
        [SerializeField]
        GameObject selectedFrame = default;

        /// <summary>
        /// 無効パネル
        /// </summary>
        [SerializeField]
        GameObject disabledPanel = default;

        /// <summary>
        /// カーソルのプレハブ
        /// </summary>
        [SerializeField]
        GameObject cursorPrefab = default;

        private RectTransform rect;
        SkillCardIcon cardIcon;
        private Action<string> onSelect = _ => { };
        private Action<string> onLongTap = _ => { };

        // Cursor.
        GameObject cursorObject;
        Coroutine cursorCoroutine = null;

        /// <summary>
        /// The icon is created on first use under the child named IconRoot. Its handlers read the
        /// onSelect and onLongTap fields at tap time, so a later RegisterEvent takes effect without
        /// rewiring.
        /// </summary>
        SkillCardIcon Icon
        {
            get
            {
                if (cardIcon == null)
                {
                    cardIcon = Instantiate(cardIconPrefab, transform.Find("IconRoot"), false);
                    cardIcon.onSelect += id => onSelect.Invoke(id);
                    cardIcon.onLongTap += id => onLongTap.Invoke(id);
                }
                return cardIcon;
            }
        }

        void Awake()
        {
            rect = GetComponent<RectTransform>();
        }

        /// <summary>
        /// The cursor lives under the parent, not under this row, so disabling the row would not
        /// hide it; it is destroyed here instead.
        /// </summary>
        void OnDisable()
        {
            DestroyCursorObject();
        }

        public void RegisterEvent(Action<string> onSelect, Action<string> onLongTap)
        {
            this.onSelect = onSelect;
            this.onLongTap = onLongTap;
        }

        public void UpdateParameter(CardListParameter param)
        {
            var setting = Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SolteRex.SkillCardId(param.Card.MasterSkillCardId));
            Icon.Set(param.card.Id, setting.icon, setting.rarity, param.card.CurrentLevel);
            skillLevelUp.SetActive(param.skillLevelUp);
            equippedText.SetActive(param.equipped);
            selectedFrame.SetActive(param.selectNumbser >= 0);
            // The number is shown one-based: selectNumbser 0 displays 1, and 2 displays 3.
            selectedNumber.text = (param.selectNumbser + 1).ToString();
            disabledPanel.SetActive(param.disabled);

            if (param.selected)
            {
                CreateCursorObject();
            }
            else
            {
                DestroyCursorObject();
            }
        }

        /// <summary>
        /// The early return keeps a single cursor when UpdateParameter is called again with
        /// selected set. The cursor is parented to the row's parent and moved to the last sibling,
        /// so it draws above every row there.
        /// </summary>
        void CreateCursorObject()
        {
            if (cursorObject != null)
                return;

            cursorObject = Instantiate(cursorPrefab, transform.parent, false);
            cursorObject.transform.SetAsLastSibling();
            cursorCoroutine = StartCoroutine(UpdateAdjustCursorPosition());
        }

        /// <summary>
        /// The coroutine is stopped before the object is destroyed, because its loop writes to
        /// cursorObject every frame.
        /// </summary>
        void DestroyCursorObject()
        {
            if (cursorObject == null)
                return;

            StopCoroutine(cursorCoroutine);
            Destroy(cursorObject);
            cursorObject = null;
        }

        IEnumerator UpdateAdjustCursorPosition()
        {
            while (true)
            {
                // Runs once per frame, keeping the cursor 7 units above the icon in world space as
                // the row moves.
                cursorObject.transform.position = Icon.transform.position + (Vector3.up * 7f);
                yield return null;
            }
        }

        public void SetAnchoredPosition(Vector2 pos)
        {
            rect.anchoredPosition = pos;
        }
    }

}
