/*
 * Sub-character variant of WazaButton used to switch characters. It adds an HP gauge and a change
 * label, hides both while the character is down, and is usable only while the exchange binder
 * count is zero.
 */
using System;
using Galvezo.Character.Player;
using Galvezo.Utility.Input;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Galvezo.UI.Battle
{
  public class SubCharacterButton : WazaButton
  {
    [SerializeField]
    Image changeText;

    [SerializeField]
    Gauge hpGauge;

    bool isExchange = true;

    public void SetFixedProperty(bool isUsing, int index, IconID iconId, int maxHp, int useAuraPoint, float coolDown)
    {
      // The gauge maximum is set before any HP binding, so later HP values are drawn against it.
      hpGauge.SetFixedProperty(maxHp);
      SetFixedProperty(isUsing, index, PlayerSkillType.CHANGE, IconType.SUB_CHARACTER, iconId, useAuraPoint, coolDown);
    }

    public void SetReactiveProperty(IReadOnlyReactiveProperty<int> currentHp, IReadOnlyReactiveProperty<bool> down, IReadOnlyReactiveProperty<int> exchangeBind, IReadOnlyReactiveProperty<int> currentAuraPoint, IReadOnlyReactiveProperty<float> currentCoolDown)
    {
      SetReactiveProperty(down, currentAuraPoint, currentCoolDown);
      currentHp.Subscribe( hp => {
        hpGauge.SetCurrentValue(hp);
      }).AddTo(disposable);

      exchangeBind.Subscribe(e => {
        isExchange = e == 0;

        UpdateButtonInteractable();
      }).AddTo(disposable);
    }

    protected override void Down(bool alive)
    {
      base.Down(alive);

      // Hides the gauge's parent, so the gauge's frame disappears along with it.
      hpGauge.transform.parent.gameObject.SetActive(alive);
      changeText.gameObject.SetActive(alive);
    }

    public override bool IsButtonInteractable()
    {
      return isExchange && base.IsButtonInteractable();
    }
  }  
}
