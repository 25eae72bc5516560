/*
 * Base class for the battle skill buttons; a click raises OnButtonClick with the stored deck index
 * and skill type. Callers set static data through SetFixedProperty and then bind live values
 * through SetReactiveProperty. Each change recomputes whether the button is usable, which
 * subclasses can narrow by overriding IsButtonInteractable, and shows the result through the
 * icon's raycast target and colour. Dispose clears the bindings so the button can be rebound to
 * another character, while OnDestroy ends them for good.
 */
using System;
using Galvezo.Utility.Input;
using SolteRex;
using Spine.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


namespace Galvezo.UI.Battle
{
  public abstract class WazaButton : MonoBehaviour, IDisposable
  {
    public event Action<int, PlayerSkillType> OnButtonClick = (a, b) => {};
    public event Action OnFinishCoolDown = () => {};

    private int deckIndex;
    [SerializeField]
    protected IconImage iconImage;

    [SerializeField]
    Image coolDownImage;

    [SerializeField]
    string onFinishedCoolDownSe;

    public PlayerSkillType SkillType { get; private set;}

    [SerializeField]
    Button button;

    [SerializeField]
    SkeletonGraphic usableEffectPrefab;
    [SerializeField]
    Transform usableEffectRoot;
    SkeletonGraphic usableEffectSkeleton;

    [SerializeField]
    SkeletonGraphic deadEffectPrefab;
    SkeletonGraphic deadEffectSkeleton;

    /// <summary>
    /// Starts false, so a first down value of false counts as a change and hides the death effect.
    /// </summary>
    bool isAlive = default(bool);
    int useAuraPoint = default(int);
    float coolDown = default(float);

    protected bool isUsing = default(bool);
    protected bool inputDisabled = false;
    protected bool auraShortage = false;
    protected CompositeDisposable disposable = new CompositeDisposable();

    protected void Awake()
    {
      // Reads deckIndex and SkillType at click time, so they follow the latest SetFixedProperty
      // call.
      button.onClick.AddListener(() => {
        OnButtonClick(deckIndex, SkillType);
      });

      if(usableEffectPrefab != null)
      {
        usableEffectSkeleton = Instantiate(usableEffectPrefab);
        usableEffectSkeleton.transform.SetParent(usableEffectRoot, false);

        // The cooldown-finished feedback is hooked up only when a usable effect prefab is set, and
        // OnDestroy unhooks it under the same test.
        OnFinishCoolDown += OnFinishCoolDownTime;
      }

      if(deadEffectPrefab != null)
      {
        deadEffectSkeleton = Instantiate(deadEffectPrefab);
        deadEffectSkeleton.transform.SetParent(usableEffectRoot, false);
      }
    }
    
    void OnDestroy()
    {
      disposable.Dispose();

      if(usableEffectPrefab != null)
      {
        OnFinishCoolDown -= OnFinishCoolDownTime;
      }
    }

    public virtual void Dispose()
    {
      disposable.Clear();
    }

    public void SetButtonEnable(bool enable)
    {
      inputDisabled = !enable;
      UpdateButtonInteractable();
    }

    protected void SetFixedProperty(bool isUsing, int deckIndex, PlayerSkillType skillType, IconType iconType, IconID iconId, int useAuraPoint, float coolDown)
    {
      this.isUsing = isUsing;
      this.deckIndex = deckIndex;
      SkillType = skillType;
      this.useAuraPoint = useAuraPoint;
      this.coolDown = coolDown;
      UpdateButtonInteractable();

      if (!isUsing)
        return;

      iconImage.Set(iconType, iconId, false, false);
    }

    protected void SetReactiveProperty(IReadOnlyReactiveProperty<bool> down, IReadOnlyReactiveProperty<int> currentAuraPoint, IReadOnlyReactiveProperty<float> currentCoolDown)
    {
      // Replaces any previous bindings. prevFillAmount below restarts at 0, so rebinding while a
      // cooldown is running does not fire OnFinishCoolDown.
      disposable.Clear();

      down.Subscribe( isDead => {
        if(isAlive != !isDead)
        {
          isAlive = !isDead;
          OnChangeAliveFlag();
        }
        Down(isAlive);
        if (useAuraPoint > 0)
          auraShortage = currentAuraPoint.Value < useAuraPoint && isAlive;
        UpdateButtonInteractable();
      }).AddTo(disposable);

      float prevFillAmount = 0f;
      currentCoolDown.Subscribe( time => {
        // Remaining time over the full cooldown, so 2.5 of 5 gives 0.5; the image is shown only
        // while this is above 0.
        coolDownImage.fillAmount = time / coolDown;

        if(coolDownImage.enabled != coolDownImage.fillAmount > 0)
        {
          coolDownImage.enabled = !coolDownImage.enabled;
          UpdateButtonInteractable();

          // Fires only on the step from a positive fill to none, when a running cooldown ends.
          if(prevFillAmount > 0)
          {
            OnFinishCoolDown();
          }
        }
        prevFillAmount = coolDownImage.fillAmount;

      }).AddTo(disposable);

      if (useAuraPoint > 0)
      {
        currentAuraPoint.Subscribe( point => {
          auraShortage = point < useAuraPoint && isAlive;
          UpdateButtonInteractable();
        }).AddTo(disposable);
      }
    }

    protected virtual void Down(bool alive)
    {
      coolDownImage.gameObject.SetActive(alive);
    }

    public virtual bool IsButtonInteractable()
    {
      // Usable when input is enabled, no cooldown is shown, the character is alive and, for skills
      // with an aura cost, there is enough aura. A cost of 3 with 2 aura is blocked.
      var hasSufficientPoint  = (0 < useAuraPoint) ? !auraShortage : true;
      return !inputDisabled && !coolDownImage.enabled && hasSufficientPoint && isAlive;
    }

    protected virtual void UpdateButtonInteractable()
    {
      // The icon's raycast target carries the usable state, and its colour follows the Button's
      // normal or disabled tint.
      iconImage.raycastTarget = IsButtonInteractable();
      iconImage.color = iconImage.raycastTarget ? button.colors.normalColor : button.colors.disabledColor;
    }

    void OnFinishCoolDownTime()
    {
      if(usableEffectSkeleton != null)
      {
        usableEffectSkeleton.AnimationState.ClearTracks();
	usableEffectSkeleton.Skeleton.SetToSetupPose();
	// Resets to the setup pose before replaying the starting animation once, so it always starts
	// from the beginning.
	usableEffectSkeleton.AnimationState.SetAnimation(0, usableEffectSkeleton.startingAnimation, false);
      }

      Galvezo.Utility.SingletonMonoBehaviour<Galvezo.Sound.SoundManager>.Instance.PlayGameSe(onFinishedCoolDownSe);
    }

    void OnChangeAliveFlag()
    {
      if(deadEffectSkeleton == null) return;

      if(isAlive)
      {
        deadEffectSkeleton.gameObject.SetActive(false);
        return;
      }

      deadEffectSkeleton.gameObject.SetActive(true);

      deadEffectSkeleton.AnimationState.ClearTracks();
      deadEffectSkeleton.Skeleton.SetToSetupPose();
      deadEffectSkeleton.AnimationState.SetAnimation(0, deadEffectSkeleton.startingAnimation, deadEffectSkeleton.startingLoop);
    }
  }
}
