/*
 * Drives one row of the character piece list. Awake creates the character icon and wires the icon
 * and both buttons to pass on the current piece ID. RegisterEvent swaps in the handlers that
 * receive that ID, and Setup fills the row from a piece response. Setup derives two flags, whether
 * awakening is at its limit and whether the owned count meets the requirement, and they choose the
 * count text format, the release button's state and label, and which info panel is shown. A
 * released character may also spend universal pieces, so 3 own plus 5 universal pieces enable the
 * button against 8 required.
 */
using SolteRex;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Piece
{
    /// <summary>
    /// キャラ欠片一覧アイテム
    /// </summary>
    class CharacterPieceItem : MonoBehaviour
    {
        // 所持数が解放条件を満たしている際の所持数テキストの色
        [SerializeField]
        private Color enoughColor;

        // キャラクターアイコンのプレハブ
        [SerializeField]
        private Icon.CharacterIcon characterIconPrefab;
        // キャラクターアイコンのオブジェクト
        [SerializeField]
        private Transform characterIconRoot;

        // 解放ボタンオブジェクト
        [SerializeField]
        private Button releaseButton;
        // 覚醒限界オブジェクト
        [SerializeField]
        private GameObject awakeMax;

        // 欠片数
        [SerializeField]
        private SyncText pieceCount;

        // 解放情報画像
        [SerializeField]
        private MultiSpriteImage releaseInfo;

        // 覚醒前レベル
        [SerializeField]
        private SyncText beforeLevel;
        // 覚醒後レベル
        [SerializeField]
        private SyncText afterLevel;

        // 詳細表示ボタンオブジェクト
        [SerializeField]
        private Button informationButton;

        // キャラクターアイコン
        private Icon.CharacterIcon characterIcon;

        // 欠片ID
        private string pieceId;

        /// <summary>
        /// 解放ボタンのクリック時に呼ばれるコールバック
        /// 引数：ピースID
        /// </summary>
        private Action<string> onClickReleaseButton = _ => { };

        /// <summary>
        /// 詳細ボタンのクリック時に呼ばれるコールバック
        /// 引数：ピースID
        /// </summary>
        private Action<string> onClickInformationButton = _ => { };

        /// <summary>
        /// キャラクターアイコンのタップ時に呼ばれるコールバック
        /// 引数：ピースID
        /// </summary>
        private Action<string> onClickCharacterIcon = _ => { };

        // 所持数表示に使用するメッセージ
        private static readonly MessageId PieceEnoughFormat = new MessageId("Msg_Piece_0160");
        /// <summary>
        /// PieceEnoughFormat is filled with a colour and the count and is used once awakening is at
        /// its limit; this format also receives the required count, and Setup colours it with
        /// enoughColor when the count meets the requirement and black otherwise.
        /// </summary>
        private static readonly MessageId PieceNumFormat = new MessageId("Msg_Piece_0170");

        void Awake()
        {
            // The icon is created once per row, and Setup relies on it existing, so Awake must run
            // before the first Setup; passing false keeps the prefab's local layout under the
            // root.
            characterIcon = Instantiate(characterIconPrefab, characterIconRoot, false);
            // Selecting and long-tapping the icon both go to the same icon callback.
            characterIcon.onSelect += _ => onClickCharacterIcon(pieceId);
            characterIcon.onLongTap += _ => onClickCharacterIcon(pieceId);

            // The lambdas read the pieceId field when clicked, so they always pass the ID from the
            // latest Setup; before any Setup they pass null.
            releaseButton.onClick.AddListener(() => onClickReleaseButton(pieceId));
            informationButton.onClick.AddListener(() => onClickInformationButton(pieceId));
        }

        /// <summary>
        /// Replaces all three no-op defaults at once; note the parameter order is release, icon,
        /// then information.
        /// </summary>
        public void RegisterEvent(Action<string> onClickReleaseButton, Action<string> onClickCharacterIcon, Action<string> onClickInformationButton)
        {
            this.onClickReleaseButton = onClickReleaseButton;
            this.onClickCharacterIcon = onClickCharacterIcon;
            this.onClickInformationButton = onClickInformationButton;
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        public void Setup(IconID iconId, CharacterRarity rarity, JankenAttribute janken, NenAttribute nen, Network.Rpc.ResponseCharacterPiece piece, int requiredCount, int universalPieceCount, int maxLevel)
        {
            // The ID is stored first because the icon below and every later click use it.
            pieceId = piece.Id;

            characterIcon.Set(pieceId, iconId, 0, 0, rarity, janken);
            // Level text is hidden, so the icon shows only its picture, rarity and attribute.
            characterIcon.SetActiveLevelText(false);

            // 覚醒済みかつ覚醒の限界
            var isAwakeMax = piece.IsReleased && piece.AwakenLevel.Value >= maxLevel;
            // 欠片が解放条件を満たしているか
            var isEnough = piece.Count >= requiredCount;
            // 所持数
            pieceCount.SyncFormat(
                isAwakeMax ? PieceEnoughFormat : PieceNumFormat,
                isAwakeMax
                    ? new object[] { ColorUtility.ToHtmlStringRGB(Color.black), piece.Count }
                    : new object[] { ColorUtility.ToHtmlStringRGB(isEnough ? enoughColor : Color.black), piece.Count, requiredCount });

            // 欠片で解放（覚醒）可能か？ （共通欠片を含む）
            releaseButton.interactable = (!piece.IsReleased)
                ? isEnough
                : (piece.Count + universalPieceCount) >= requiredCount;

            // The label child is looked up by name on every Setup, and its message depends only on
            // whether the piece is already released.
            var releaseButtonText = releaseButton.transform.Find("label").GetComponent<SyncText>();
            releaseButtonText.Sync(new MessageId(piece.IsReleased ? "Msg_Piece_0130" : "Msg_Piece_0110"));


            // 解放ボタン
            releaseButton.gameObject.SetActive(!isAwakeMax);
            // 覚醒限界表示
            awakeMax.SetActive(isAwakeMax);

            // 解放情報
            releaseInfo.transform.Find("Unreleased").gameObject.SetActive(false);
            // All three panels are switched off first, so only the one matching the current state
            // stays active even when a row is set up again.
            releaseInfo.transform.Find("Released").gameObject.SetActive(false);
            releaseInfo.transform.Find("Max").gameObject.SetActive(false);
            // 未解放
            if (!piece.IsReleased)
            {
                // Sprite indices 0, 1 and 2 follow the same three states as the Unreleased,
                // Released and Max panels.
                releaseInfo.ChangeSprite(0);
                releaseInfo.transform.Find("Unreleased").gameObject.SetActive(true);
            }
            // 覚醒途中
            else if (piece.AwakenLevel.Value < maxLevel)
            {
                releaseInfo.ChangeSprite(1);
                releaseInfo.transform.Find("Released").gameObject.SetActive(true);

                // Shows the step from the current level to the next, so level 2 displays 2 and 3.
                beforeLevel.text = piece.AwakenLevel.Value.ToString();
                afterLevel.text = (piece.AwakenLevel.Value + 1).ToString();
            }
            // 覚醒済み
            else
            {
                // Reached when the piece is released and its level is at least maxLevel, the same
                // test as isAwakeMax, so this matches the hidden release button and the visible
                // limit object.
                releaseInfo.ChangeSprite(2);
                releaseInfo.transform.Find("Max").gameObject.SetActive(true);
            }
        }
    }
}
