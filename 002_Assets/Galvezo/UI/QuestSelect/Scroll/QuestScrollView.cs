using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect.Scroll {
    /// <summary>
    /// クエスト一覧のScrollView
    /// </summary>
    class QuestScrollView : AbstractScrollView<QuestSelectModel.QuestItem> {

    }
}
