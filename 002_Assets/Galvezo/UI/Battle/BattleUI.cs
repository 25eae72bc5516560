/*
 * Main battle HUD window that connects the own player's operator panel, other players' panels, the
 * auto and option buttons and the boss status display. Callers must first open the window, which
 * caches the auto-button image and wires the button handlers. They then call AddOwnPlayer, which
 * stores the character the auto button toggles and subscribes to its auto-battle state. The option
 * dialog and the delayed battle-failed dialog both report through OnLogoutRequest: true when the
 * user confirms logout from the option dialog, false when leaving from the failed dialog. Dispose
 * closes both dialogs and then the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galvezo.Scene.Action;
using Galvezo.Scene.Action.AutoBattle;
using Galvezo.Utility;
using Galvezo.Utility.Input;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.UI.Battle
{
public class BattleUI : Window, IButtonHandler, IDisposable
{
    [SerializeField]
    private OwnPlayerOperator playerInformation;

    [SerializeField]
    private OtherPlayerInformationGroup otherInformation;

    [SerializeField]
    private BattleUiButton autoButton;

    [SerializeField]
    private BattleUiButton optionButton;

    [SerializeField]
    private BossStatusDisplay bossStatus;

    [SerializeField]
    private CanvasGroup allCanvasGroup;

    private Window optionWindow;

    /// <summary>
    /// Handle of the pending 1.5 second delay, kept so CloseBattleFailedWindow can cancel it before
    /// the dialog appears.
    /// </summary>
    private Coroutine waitFailedWindowCoroutine;

    private Window battleFailedWindow;

    private PlayerCharacter ownCharacter;

    private MultiSpriteImage autoButtonImage;

    /// <summary>
    /// Initialized with an empty handler, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action<bool> OnLogoutRequest = delegate (bool a)
    {
    };

    public BossStatusDisplay BossStatus
    {
        get
        {
            return this.bossStatus;
        }
    }

    public override void OnOpen()
    {
        base.OnOpen();
        this.autoButtonImage = this.autoButton.GetComponent<MultiSpriteImage>();
        this.autoButton.OnClick += this.ChangeAutoState;
        this.optionButton.OnClick += this.OpenOptionWindow;
    }

    /// <summary>
    /// Unsubscribes the same handlers OnOpen added, so reopening the window does not stack
    /// duplicates.
    /// </summary>
    public override void OnClose()
    {
        this.autoButton.OnClick -= this.ChangeAutoState;
        this.optionButton.OnClick -= this.OpenOptionWindow;
        base.OnClose();
    }

    public void WazaInvoke(InputType type)
    {
        this.playerInformation.WazaInvoke(type);
    }

    public void SetButtonEnable(InputType type, bool enable)
    {
        // AllButton dims the whole canvas group to 0.6 alpha when disabled and stops it receiving
        // input; AutoButton and Option go to their own buttons, and every other type goes to the
        // operator panel.
        if (type == InputType.AllButton)
        {
            this.allCanvasGroup.alpha = ((!enable) ? 0.6f : 1f);
            this.allCanvasGroup.interactable = enable;
            this.allCanvasGroup.blocksRaycasts = enable;
        }
        else if (type == InputType.AutoButton)
        {
            this.autoButton.SetButtonEnable(enable);
        }
        else if (type == InputType.Option)
        {
            this.optionButton.SetButtonEnable(enable);
        }
        else
        {
            this.playerInformation.SetButtonEnable(type, enable);
        }
    }

    private void ChangeAutoState()
    {
        // Requires AddOwnPlayer to have run first, since ownCharacter is only set there.
        this.ownCharacter.ChangeAutoState();
    }

    public void OpenOptionWindow()
    {
        // The option button opens a yes/no dialog; only a yes answer raises OnLogoutRequest, with
        // true.
        this.optionWindow = SingletonMonoBehaviour<Controller>.Instance.ShowYesNoDialog(new MessageId("Msg_Battle_0010"), new MessageId("Msg_Battle_0020"), new MessageId("Msg_Common_1130"), delegate(bool select)
        {
            if (select)
            {
                this.OnLogoutRequest(true);
            }
        });
    }

    public void CloseOptionWindow()
    {
        if (this.optionWindow != null)
        {
            this.optionWindow.CloseWindow();
        }
    }

    public void RegisterWazaInvoker(Action<int, PlayerSkillType> invoker)
    {
        this.playerInformation.RegisterWazaInvoker(invoker);
    }

    public void AddOwnPlayer(PlayerCharacter own)
    {
        this.ownCharacter = own;
        this.playerInformation.Initilized(this.ownCharacter);
        // The auto button's sprite index is the integer value of the auto-battle type. The
        // subscription is tied to both the character's controller object and this window, so it
        // ends when either is destroyed. OnOpen must have run so that autoButtonImage is set.
        this.ownCharacter.AutoBattleType.Subscribe(delegate (AutoBattle.Type type)
        {
            this.autoButtonImage.ChangeSprite((int)type);
        }).AddTo(this.ownCharacter.Controller.gameObject).AddTo(base.gameObject);
    }

    public void AddOtherPlayer(PlayerCharacter other)
    {
        this.otherInformation.Add(other);
    }

    public void RemovePlayer(PlayerCharacter other)
    {
        this.otherInformation.Remove(other.PlayerID);
    }

    public void UpdateOperatorDisplay()
    {
        this.playerInformation.UpdateDisplay();
    }

    public void OpenBattleFailedWindow()
    {
        // The failed dialog is not opened directly; the coroutine adds it after a delay.
        this.waitFailedWindowCoroutine = base.StartCoroutine(this.WaitOpenFaildWindow());
    }

    public void CloseBattleFailedWindow()
    {
        // Stopping the pending coroutine means a close within 1.5 seconds prevents the dialog from
        // ever appearing.
        if (this.waitFailedWindowCoroutine != null)
        {
            base.StopCoroutine(this.waitFailedWindowCoroutine);
        }
        if (this.battleFailedWindow != null)
        {
            this.battleFailedWindow.CloseWindow();
        }
    }

    private IEnumerator WaitOpenFaildWindow()
    {
        // Opening is delayed by 1.5 seconds before the dialog is added on the Back layer.
        yield return new WaitForSeconds(1.5f);
        BattleFailedConfirmation win = SingletonMonoBehaviour<Controller>.Instance.AddWindow<BattleFailedConfirmation>(WindowType.BattleFailed, Layer.Back, true);
        win.RegisterEvent(delegate
        {
            // Leaving from the failed dialog raises OnLogoutRequest with false, which separates it
            // from the option dialog's true.
            this.OnLogoutRequest(false);
        });
        this.battleFailedWindow = win;
        yield break;
    }

    public void Dispose()
    {
        // Both dialogs are closed before the window itself; each close method ignores a dialog
        // that does not exist.
        this.CloseOptionWindow();
        this.CloseBattleFailedWindow();
        this.CloseWindow();
    }
}
}
