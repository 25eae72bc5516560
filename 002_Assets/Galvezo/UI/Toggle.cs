using UnityEngine;

namespace Galvezo.UI
{
    /// <summary>
    /// Galvezo の UI で使うトグル.
    /// isOn / onValueChanged / ToggleGroup などの振る舞いは <see cref="UnityEngine.UI.Toggle"/> のまま使い,
    /// 見た目を切り替えるトグル (<see cref="SpriteSwapToggle"/> など) はこれを継承する.
    /// </summary>
    [AddComponentMenu("UI/Galvezo/Toggle")]
    public class Toggle : UnityEngine.UI.Toggle
    {
    }
}
