/*
 * Drives the local player's battle HUD: HP and aura labels and gauges, plus the main, skill-card
 * and sub-character buttons. Initilized routes every button's click to the registered skill
 * invoker and builds the display for the current character. Each later change of CurrentNumber
 * rebuilds the display, first waiting while the previous character's death effect plays. A rebuild
 * clears the per-character subscriptions, binds them to the new status and lays out the buttons by
 * deck slot. Key input reaches the same buttons through WazaInvoke and SetButtonEnable.
 */
using System;
using System.Collections;
using System.Linq;
using Galvezo.Character.Player;
using Galvezo.Scene.Action;
using Galvezo.Utility.Input;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Galvezo.UI.Battle
{
  public class OwnPlayerOperator : MonoBehaviour
  {
    [SerializeField]
    MainCharacterButton mainButton;
    [SerializeField]
    SubCharacterButton[] subButtons;
    [SerializeField]
    SkillCardButton[] skillCardButtons;

    [Serializable]
    struct PointLabel
    {
      public SyncText now;
      public SyncText max;
    }
    [SerializeField]
    PointLabel hpLabel;
    [SerializeField]
    Gauge hpGauge;

    [SerializeField]
    PointLabel auraLabel;
    [SerializeField]
    Gauge apGauge;

    [SerializeField]
    float deadEffectPlayTime = 1.5f;

    PlayerCharacter player;
    CompositeDisposable disposable = new CompositeDisposable();

    /// <summary>
    /// The default is a no-op, so clicks before RegisterWazaInvoker do nothing instead of throwing.
    /// </summary>
    Action<int, PlayerSkillType> invokeWaza = (a, b) => {};

    public void Initilized(PlayerCharacter player)
    {
      this.player = player;
      var buttons = new WazaButton[]{ mainButton }.Concat(skillCardButtons).Concat(subButtons).ToArray();
      for (var index = 0; index < buttons.Length; index++)
      {
        // The lambda reads the invokeWaza field at click time, so an invoker registered after this
        // call still takes effect.
        buttons[index].OnButtonClick += (deck, skill) => {
          invokeWaza(deck, skill);
        };
      }

      ChangeCharacter(0, this.player.CurrentNumber.Value);
      // Zipping the stream with itself skipped by one pairs each value with the next: values 0, 2,
      // 1 give (0,2) and then (2,1), so each switch knows its old and new slot.
      this.player.CurrentNumber
        .Zip(this.player.CurrentNumber.Skip(1), (x, y) => new System.Tuple<int, int>(x, y))
        .Subscribe(t => {
          StartCoroutine(ChangeCoroutine(t.Item1, t.Item2));
        }).AddTo(this.player.Controller.gameObject);
    }

    public void RegisterWazaInvoker(Action<int, PlayerSkillType> invokeWaza)
    {
      this.invokeWaza = invokeWaza;
    }

    private WazaButton TypeToButton(InputType type)
    {
      // The range check relies on the enum order from Waza to Card3, and values inside that range
      // with no case below also return null.
      if(type < InputType.Waza || InputType.Card3 < type)
        return null;
      switch(type)
      {
        case InputType.Waza:
          return mainButton;
        case InputType.Change1:
          return subButtons[0];
        case InputType.Change2:
          return subButtons[1];
        case InputType.Card1:
          return skillCardButtons[0];
        case InputType.Card2:
          return skillCardButtons[1];
        case InputType.Card3:
          return skillCardButtons[2];
      }
      return null;
    }

    public void WazaInvoke(InputType type)
    {
      var button = TypeToButton(type);
      if(button != null)
      {
        // Runs the same onClick listeners a tap would, so the input reaches invokeWaza through
        // WazaButton's OnButtonClick.
        button.GetComponent<Button>().onClick.Invoke();
      }
    }
    public void SetButtonEnable(InputType type, bool enable)
    {
      var button = TypeToButton(type);
      if(button != null)
      {
        button.SetButtonEnable(enable);
      }
    }

    void ChangeCharacter(int old, int current)
    {
      // Drops the previous character's bindings. Each binding is also tied to this GameObject, so
      // it ends when the HUD is destroyed.
      disposable.Clear();
      hpLabel.max.text = player.Status.MaxHp.ToString();
      auraLabel.max.text = player.Aura.Max.ToString();

      player.Status.MaxHp.Subscribe(max => {
        hpLabel.max.text = max.ToString();
        hpGauge.SetFixedProperty(max);
      }).AddTo(disposable).AddTo(gameObject);
      player.Status.Hp.Subscribe(hp => {
        hpLabel.now.text = hp.ToString();
        hpGauge.SetCurrentValue(hp);
      }).AddTo(disposable).AddTo(gameObject);

      player.Aura.Max.Subscribe( max => {
        auraLabel.max.text = max.ToString();
        apGauge.SetFixedProperty(max);
      }).AddTo(disposable).AddTo(gameObject);
      player.Aura.Current.Subscribe( ap => {
        auraLabel.now.text = ap.ToString();
        apGauge.SetCurrentValue(ap);
      }).AddTo(disposable).AddTo(gameObject);

      UpdateDisplay();
    }

    IEnumerator ChangeCoroutine(int old, int current)
    {
      if (player.CharacterDeck.Characters[old].Status.Hp.Value <= 0)
      {
        // Lets the dead character's effect play before the HUD switches to the new character.
        yield return new WaitForSeconds(deadEffectPlayTime);
      }

      ChangeCharacter(old, current);
    }

    public void UpdateDisplay()
    {
      int buttonIndex = 0;
      // Walks the three deck slots. The active slot fills the main and card buttons, and the
      // others fill subButtons in order. With slot 1 active, slot 0 goes to subButtons[0] and slot
      // 2 to subButtons[1]. A slot missing from Characters still takes a sub button, shown empty.
      for (int deckIndex = 0; deckIndex < 3; deckIndex++)
      {
        // 使用中
        if (player.CharacterDeck.Characters.ContainsKey(deckIndex))
        {
          Galvezo.Character.Player.Character character = player.CharacterDeck.Characters[deckIndex];

          // メインキャラ
          if (deckIndex == player.CurrentNumber.Value)
          {
            SetMainCharacter(deckIndex, character);
            SetSkillCardButton(deckIndex, character);
          }
          // サブキャラ
          else
          {
            SetSubCharacter(deckIndex, buttonIndex, character);
            buttonIndex += 1;
          }
        }
        // ダウン確定
        else
        {
          SetSubCharacter(deckIndex, buttonIndex, null);
          buttonIndex += 1;
        }
      }
    }

    private void SetMainCharacter(int deckIndex, Galvezo.Character.Player.Character character)
    {
      var characterMaster = Galvezo.Utility.Singleton<Locator>.Instance.Character.GetOrDefaultMaster(character.MasterId);

      var waza = character.Skill.AllSkillIds[PlayerSkillType.WAZA];
      var auraPoint = character.Skill.SkillParameters[PlayerSkillType.WAZA].aura.Value;
      // Scaled by 0.001, so 2500 becomes 2.5, before WazaButton divides the remaining cooldown
      // time by it.
      var coolDown = character.Skill.SkillParameters[PlayerSkillType.WAZA].cooldown.Value * 0.001f;

      // 固定値設定
      mainButton.SetFixedProperty(deckIndex, characterMaster.iconId, auraPoint, coolDown);

      // 可変値設定
      mainButton.SetReactiveProperty(character.State.IsDown, player.Aura.Current, character.CoolDown.GetCoolTime(PlayerSkillType.WAZA).RemainingTime, character.State.WazaBinderCount);
    }

    private void SetSkillCardButton(int deckIndex, Galvezo.Character.Player.Character character)
    {
      for (int i = 0; i < 3; i++)
      {
        // Relies on SKILL_CARD_1 to SKILL_CARD_3 being consecutive enum values.
        var type = PlayerSkillType.SKILL_CARD_1 + i;
        var find = character.Skill.SkillCardSkills.ContainsKey(type);

        skillCardButtons[i].gameObject.SetActive(find);

        if (!find)
        {
          // An empty slot clears its old subscriptions and resets to not in use, so it stops
          // reacting to the previous character.
          skillCardButtons[i].Dispose();
          skillCardButtons[i].SetFixedProperty(false, 0, 0, default(IconID), default(SkillCardRarity), 0, 0);

          continue;
        }

        // カードを取得し、カードが持つスキル情報を取得
        SyncSkillCard card = character.Skill.SkillCardSkills[type];

        var skillSetting = Galvezo.Utility.Singleton<Locator>.Instance.Skill.GetOrDefault(card.skill.id);

        // スキル情報が取得できなければカードなし判定
        if (skillSetting == null)
        {
          skillCardButtons[i].Dispose();
          skillCardButtons[i].SetFixedProperty(false, 0, 0, default(IconID), default(SkillCardRarity), 0, 0);

          continue;
        }

        var auraPoint = character.Skill.SkillParameters[type].aura.Value;
        var coolDown = character.Skill.SkillParameters[type].cooldown.Value * 0.001f;

        // 固定値設定
        skillCardButtons[i].SetFixedProperty(true, deckIndex, type, card.icon, card.rarity, auraPoint, coolDown);

        // 可変値設定
        skillCardButtons[i].SetReactiveProperty(character.State.IsDown, player.Aura.Current, character.CoolDown.GetCoolTime(type).RemainingTime, character.State.WazaBinderCount);
      }
    }

    private void SetSubCharacter(int deckIndex, int buttonIndex, Galvezo.Character.Player.Character character)
    {
      subButtons[buttonIndex].gameObject.SetActive(character != null);

      if (character == null)
      {
        subButtons[buttonIndex].Dispose();
        subButtons[buttonIndex].SetFixedProperty(false, deckIndex, null, 0, 0, 0);

        return;
      }

      var characterMaster = Galvezo.Utility.Singleton<Locator>.Instance.Character.GetOrDefaultMaster(character.MasterId);

      // 固定値設定
      subButtons[buttonIndex].SetFixedProperty(true, deckIndex, characterMaster.iconId, character.Status.MaxHp.Value, 0, character.ChangeCoolTime);

      // 可変値設定
      subButtons[buttonIndex].SetReactiveProperty(character.Status.Hp, character.State.IsDown, character.State.ExchangeBinderCount, player.Aura.Current, character.CoolDown.GetCoolTime(PlayerSkillType.CHANGE).RemainingTime);
    }
  }
}
