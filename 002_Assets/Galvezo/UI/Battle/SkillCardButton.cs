/*
 * Skill-card variant of WazaButton that adds a rarity frame and an aura cost label. It hides the
 * label while the character is down and blocks use while the character's skill binder count is
 * above zero.
 */
using System;
using Galvezo.Utility.Input;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Galvezo.UI.Battle
{
  public class SkillCardButton : WazaButton
  {
    [SerializeField]
    IconImage frameIcon;

    [SerializeField]
    SyncText auraText;

    bool launchable = false;

    Color defaultAuraTextColor;

    void Awake()
    {
      // The base Awake is not virtual and this one hides it, so it must be called here to wire the
      // click and the effects.
      base.Awake();

      defaultAuraTextColor = auraText.color;
    }

    public void SetFixedProperty(bool isUsing, int deckIndex, PlayerSkillType skillType, IconID iconId, SkillCardRarity cardRarity, int useAuraPoint, float coolDown)
    {
      SetFixedProperty(isUsing, deckIndex, skillType, IconType.SKILL_CARD, iconId, useAuraPoint, coolDown);
      frameIcon.SetSkillCardFrame(cardRarity, false);
      
      auraText.text = useAuraPoint.ToString();
    }

    public void SetReactiveProperty(IReadOnlyReactiveProperty<bool> down, IReadOnlyReactiveProperty<int> currentAuraPoint, IReadOnlyReactiveProperty<float> currentCoolDown, IReadOnlyReactiveProperty<int> wazaBind)
    {
      SetReactiveProperty(down, currentAuraPoint, currentCoolDown);
      
      wazaBind.Subscribe( count => {
        launchable = count == 0;
        UpdateButtonInteractable();
      }).AddTo(disposable);
    }

    protected override void Down(bool alive)
    {
      base.Down(alive);

      auraText.gameObject.SetActive(alive);
    }

    public override bool IsButtonInteractable()
    {
      // Turns the cost label red on an aura shortage; this runs on every UpdateButtonInteractable
      // call.
      auraText.color = auraShortage ? Color.red : defaultAuraTextColor;
      return base.IsButtonInteractable() && launchable;
    }
  }  
}
