/*
 * Wraps a Unity Button so battle code can subscribe to a plain C# OnClick event and enable or
 * disable the button with matching tint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Battle
{
/// <summary>
/// RequireComponent guarantees the Button that Awake fetches exists on the same GameObject.
/// </summary>
[RequireComponent(typeof(Button))]
internal class BattleUiButton : MonoBehaviour
{
    public event Action OnClick = delegate ()
    {
    };

    private void Awake()
    {
        this.button = base.GetComponent<Button>();
        this.button.onClick.AddListener(delegate ()
        {
            this.OnClick();
        });
    }

    public void SetButtonEnable(bool enable)
    {
        this.button.interactable = enable;
        // Disabled buttons are tinted dark grey (0.4 on each channel); enabled buttons go back to
        // white.
        this.button.image.color = (enable ? Color.white : BattleUiButton.DisabledColor);
    }

    private static Color DisabledColor = new Color(0.4f, 0.4f, 0.4f);

    private Button button;
}
}
