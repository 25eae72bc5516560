/*
 * Decides whether each kind of input is enabled by tracking which sources currently want it
 * disabled. Every enable or disable request goes through CalculateEnableInput, which keeps a set
 * of SwitchingType values per InputType; the input is enabled only when that set is empty, and the
 * result is pushed to Handler. For example, if Chat and Tutorial both disable Move and Chat then
 * re-enables it, Move stays disabled until Tutorial does too. Sets are HashSets, so repeated
 * disables from one source count once and a single enable clears them; enabling from a source that
 * never disabled is a no-op. The instance also publishes whether the auto button is enabled.
 */
namespace Galvezo.Scene.Action.Input
{
	using Galvezo.Utility.Input;
	using System;
	using System.Collections.Generic;
	using UniRx;
	using UnityEngine;

	/// <summary>
	/// ボタンが複数の機能を持っている事が前提のコードです
	/// 押したかどうかの判定がInput.GetKeyで導入されているため、操作入力がバッティングしてしまい、片方の機能しか動かないことが多々
	/// InputをゲームオブジェクトにアタッチしてButtonイベントで入力を受け取れるようにしたので、もう複数の機能を搭載することはできません
	/// </summary>
	public class ActionInputManager : InputManager
	{
        /// <summary> 入力の無効化数を管理 </summary>
        Dictionary<InputType, HashSet<SwitchingType>> inputDisabledCount = new Dictionary<InputType, HashSet<SwitchingType>>();

        /// <summary> インスタンスのゲッター </summary>
        public static ActionInputManager Instance { get; private set; }

		/// <summary> オート状態のゲッター </summary>
		public IReadOnlyReactiveProperty<bool> AutoEnabled { get { return this.autoEnabled; } }
		/// <summary>
		/// Holds the last computed enable flag for AutoButton or AllButton, whichever was updated
		/// most recently.
		/// </summary>
		private BoolReactiveProperty autoEnabled = new BoolReactiveProperty(false);

        /// <summary>
        /// awake
        /// </summary>
        protected override void Awake()
		{
			// staticな変数を代入して他のクラスがActionInputManagerにアクセスしやすくする
			Instance = this;
			// Instance is set before base.Awake so it can already be reached from anything
			// base.Awake triggers.
			base.Awake();
		}

        /// <summary>
        /// 現在有効にすべきUIを計算
        /// UIを有効/無効にする時、必ずこれを通します
        /// </summary>
        /// <param name="type">UIの種類</param>
        /// <param name="switchingType">UIを変更したクラスのタイプ</param>
        /// <param name="flag">true: 	有効</param>
        /// <returns>有効にするUIがある場合true</returns>
        private bool CalculateEnableInput(InputType type, SwitchingType switchingType, bool flag)
        {
            // まだ参照されていない場合、登録
            if (!this.inputDisabledCount.ContainsKey(type))
            {
                // A type seen for the first time gets an empty set, which counts as enabled.
                this.inputDisabledCount.Add(type, new HashSet<SwitchingType>());
            }

            // flagがfalseの場合、無効化しようとしているクラスを登録
			if (!flag)
			{
                this.inputDisabledCount[type].Add(switchingType);
			}
            else
            {
                this.inputDisabledCount[type].Remove(switchingType);
            }

            // 無効化しようとしているコンポーネントがない場合、有効にすべきなのでtrue
            return this.inputDisabledCount[type].Count == 0;
        }



        public void EnableAll(SwitchingType switchingType, bool flag)
        {
            EnableJoystick(switchingType, flag);
            EnableFlick(switchingType, flag);
            EnableAttack(switchingType, flag);
            // AllButton has its own set, separate from individual buttons such as Option, so
            // disabling all buttons does not add entries to those.
            EnableButton(InputType.AllButton, switchingType, flag);
        }

		public void EnableOptionButton(SwitchingType switchingType, bool flag)
		{
			EnableButton(InputType.Option, switchingType, flag);
		}

		/// <summary>
		/// チュートリアル専用
		/// FEVER/オート以外の全ボタンがこの意味が付いていれば他のUI変更で有効化する関数を呼んでも有効に戻らないようにする
		/// </summary>
		public void EnableInTutorial(SwitchingType switchingType, bool flag)
		{
			// Both requests are recorded under SwitchingType.Tutorial whatever switchingType is
			// passed, so only another tutorial call can remove these entries and re-enable Option
			// and AutoButton.
			EnableButton(InputType.Option, SwitchingType.Tutorial, flag);
			EnableButton(InputType.AutoButton, SwitchingType.Tutorial, flag);
		}

		private void EnableJoystick(SwitchingType switchingType, bool flag)
        {
            var joystickFlag = CalculateEnableInput(InputType.Move, switchingType, flag);

            Handler.SetMovingEnable(joystickFlag);

            // 中から外に出てUI有効タイミングでクリックボタンが押されていない場合、releasedにディレイをかける
            if (!joystickFlag)
            {
                // Released is called whenever the joystick ends up disabled, including when other
                // sources keep it disabled.
                this.Released();
            }
        }

        private void EnableFlick(SwitchingType switchingType, bool flag)
        {
            var flickFlag = CalculateEnableInput(InputType.Flick, switchingType, flag);

            Handler.SetForwardRollingEnable(flickFlag);

            // 中から外に出てUI有効タイミングでクリックボタンが押されていない場合、releasedにディレイをかける
            if (!flickFlag)
            {
                this.Released();
            }
        }

        private void EnableAttack(SwitchingType switchingType, bool flag)
        {
			var attackFlag = CalculateEnableInput(InputType.Attack, switchingType, flag);

            Handler.SetAttackEnable(attackFlag);
        }

        private void EnableButton(InputType type, SwitchingType switchingType, bool flag)
        {
            // ジョイスティック関連の意味が混じっていたら処理しない
            if (type < InputType.Option)
            {
                return;
            }

            var buttonFlag = CalculateEnableInput(type, switchingType, flag);

            Handler.SetButtonEnable(type, buttonFlag);

			if (type == InputType.AutoButton || type == InputType.AllButton)
			{
				// Subscribers to AutoEnabled, such as InputPresenter, switch auto control off
				// while this is false.
				this.autoEnabled.Value = buttonFlag;
			}
        }

        public void ChatMode(bool flag)
        {
            EnableJoystick(SwitchingType.Chat, flag);
            EnableFlick(SwitchingType.Chat, flag);
            EnableAttack(SwitchingType.Chat, flag);
            var buttonFlag = CalculateEnableInput(InputType.AllButton, SwitchingType.Chat, flag);

            // Unlike EnableButton, this path sets the AllButton state without updating
            // AutoEnabled.
            Handler.SetButtonEnable(InputType.AllButton, buttonFlag);
        }
	}
}
