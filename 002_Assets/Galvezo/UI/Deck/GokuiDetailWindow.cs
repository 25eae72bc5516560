/*
 * Shows a popup window listing every gokui with its points. SetUp clears the list and creates one
 * GokuiDetailItem per gokui, marking it enabled when its points reach the first point requirement;
 * the close button and the back key both close the window.
 */
namespace Galvezo.UI.Deck
{
    using System.Collections.Generic;
    using System.Linq;

    using UnityEngine;

    /// <summary>デッキ編成での極意詳細ウィンドウ</summary>
    public class GokuiDetailWindow : Window
    {
        [SerializeField] private Transform listParent = null;
    
        [SerializeField] private GokuiDetailItem gokuiDetailItemPrefab = null;

        [SerializeField] private Button closeButton = null;

        public override void OnOpen()
        {
            this.closeButton.onClick.AddListener(() => CloseWindow());
            this.PopupOpen(base.OnOpen);
        }

        public override void OnClose()
        {
            this.PopupClose(base.OnClose);
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        /// <summary>極意ごとの得点から一覧を作成する</summary>
        public void SetUp(Dictionary<GokuiSetting, SolteRex.GokuiPoint> gokuiSettingPointPair)
        {
            // まず初期化
            foreach (Transform item in this.listParent)
            {
                // Destroy is deferred to the end of the frame, so the enumeration still visits
                // each existing child.
                Destroy(item.gameObject);
            }

            foreach (var pair in gokuiSettingPointPair)
            {
                var item = Instantiate(gokuiDetailItemPrefab);
                item.transform.SetParent(this.listParent, false);

                // For example, a first requirement of 10 with 12 points gives enabled, while 9
                // points gives disabled.
                bool is_enable = pair.Key.PointRequirements.First().Key.Value <= pair.Value.Value;
                item.SetUp(pair.Key, pair.Value, is_enable);
            }
        }
    }
}
