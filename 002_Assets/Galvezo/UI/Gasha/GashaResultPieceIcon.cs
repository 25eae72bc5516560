/*
 * Shows a character's piece icon with an optional release label. SetUp records the character id
 * for Id, instantiates the icon prefab as a child, gives it the id and number, and shows the label
 * only when isRelease is true.
 */
using Galvezo.Icon;
using UnityEngine;

namespace Galvezo.UI.Gasha
{
    /// <summary>ガシャ結果の欠片アイコンぽ</summary>
    public class GashaResultPieceIcon : MonoBehaviour
    {
        /// <summary>欠片アイコン</summary>
        [SerializeField]
        private PieceIcon pieceIconPrefab = null;
        /// <summary>リリースラベルのオブジェクト</summary>
        [SerializeField]
        private GameObject releaseLabelObject = null;
        /// <summary>ID</summary>
        private string id = null;
        /// <summary>ID</summary>
        public string Id => id;


        /// <summary>初期化</summary>
        public void SetUp( string characterId, int number, bool isRelease )
        {
            id = characterId;
            var pieceIcon = Instantiate(pieceIconPrefab, this.transform, false);
            // As the first sibling, the icon sits before the label in the hierarchy, so the UI
            // draws the label over it.
            pieceIcon.transform.SetAsFirstSibling();
            pieceIcon.Set( characterId, number );
            releaseLabelObject.SetActive( isRelease );
        }
    }
}
