using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect.Scroll {
    /// <summary>
    /// バトル開始時チーム選択
    /// 左右に検索できるバー
    /// </summary>
    class QuestTeamScrollView : AbstractScrollView<Galvezo.Network.Rpc.ResponseTeam> {
    }
}
