/*
 * Turns one enchant setting into the services that carry it out, all during construction. Launch
 * plays the setting's effect, if it names one, inside a GenericEnchantService and adds a clip for
 * stun or stiffness. It then creates a category-specific service on the same broadcaster. None of
 * these objects are stored here; the shown services register with the broadcaster in their
 * constructors. GetEffectiveDuration sets how long the timed services last.
 */
using System;
using Galvezo.Battle;
using Galvezo.Battle.Enchant;
using Galvezo.Battle.Enchant.Service;
using Galvezo.Character;
using Galvezo.Character.Animation;
using Galvezo.Character.Status;
using Galvezo.Scene.Action;
using SolteRex;
using UniRx;
using Galvezo.Utility;
using UnityEngine;
using IController = Galvezo.Character.IController;
using Status = Galvezo.Character.Status;

namespace Galvezo.Battle.Enchant
{ 
    /// <summary>
    /// エンチャントの発射
    /// </summary>
    public class Launcher
    {
        public struct Paramater
        {
            // 自身.
            public Boolean IsMySelf;
            // ブロードキャスター.
            public Broadcaster Broadcaster;
            // キャラクター制御.
            public IController Controller;
            // 状態.
            public CharacterStatus CharacterStatus;
            public CharacterState CharacterState;
            // エンチャント情報.
            public EnchantSetting Setting;
            // シフト.
            public TimeSpan Shift;
            // 更新イベント
            public IObservable<TimeSpan> Updatable;
            // 所有者モデルID
            public String EnemyMasterId;
            // 持ち主のキャラクターID (エンチャントを発行したキャラクター).
            public String OwnerId;
            // 発行したキャラクターの識別ID.
            public CharacterInstanceId CharacterId;
            // 開放または上限付きか
            public bool HasRange;
        }

        // パラメータ.
        private Paramater paramater;

        /// <summary>
        /// コンストラクタ. 生成と同時に発射する.
        /// </summary>
        public Launcher(Paramater paramater)
        {
            this.paramater = paramater;
            // Creating a Launcher is enough to apply the enchant, since Launch runs here.
            Launch();
        }

        /// <summary>
        /// 発射.
        /// </summary>
        private void Launch()
        {
            // エンチャントの状態.
            EnchantSetting setting = paramater.Setting;
            var broadcaster = paramater.Broadcaster;

            // エフェクト生成
            if (!String.IsNullOrEmpty(setting.EffectId))
            {
                // Play receives Shift so that an enchant applied late can skip its effect ahead.
                var parameter = new EnchantEffect.Parameter()
                {
                    EffectId = setting.EffectId,
                    Controller = paramater.Controller,
                    State = paramater.CharacterState
                };

                var effect = new EnchantEffect(parameter, paramater.Updatable, paramater.EnemyMasterId);
                effect.Play(paramater.Shift);
                new GenericEnchantService(broadcaster, effect);
            }

            // モーションを適用
            TimeSpan effectiveDuration = GetEffectiveDuration();
            // Stun gets the "motion_wait" clip here and a Stun service below. Stiffness gets only
            // "motion_damage", timed by GetEffectiveDuration's default case unless HasRange is
            // set.
            if (paramater.Setting.Category == SolteRex.EnchantCategory.Stun)
            {
                // スタンは特殊
                new Motion(broadcaster, paramater.Shift, paramater.Controller.Motion, "motion_wait", effectiveDuration);
            }
            else if (paramater.Setting.Category == SolteRex.EnchantCategory.Stiffness)
            {
                // 硬直は被ダメージと同様に反応させる
                new Motion(broadcaster, paramater.Shift, paramater.Controller.Motion, "motion_damage", effectiveDuration);
            }

            // 種類.
            switch (paramater.Setting.Category)
            {
                // バリアー.
                case SolteRex.EnchantCategory.Barrier:
                    new Shield(broadcaster, paramater.Controller);
                    break;
                // ブローからのスタン
                case SolteRex.EnchantCategory.Stun:
                    // スタン.
                    new Stun(broadcaster, paramater.Controller, paramater.OwnerId, paramater.CharacterId, paramater.CharacterState, paramater.Updatable, effectiveDuration);
                    break;
                // 麻痺
                case SolteRex.EnchantCategory.Paralysis:
                    // 操作不能.
                    new Paralysis(broadcaster, paramater.CharacterState, paramater.Updatable, effectiveDuration);
                    break;
                // 造り
                case SolteRex.EnchantCategory.Growth:
                    // エンチャントによってはキャラクターの外見形状を変更し、ステータスなど他の変更もさせる。
                    // エンチャントIDごとにそれぞれ何をさせるか決定させなければならない。
                    // そこで一部のエンチャントに関してはクライアント側で定義を行うケースがある。

                    if (paramater.Setting.Id.Value == "Enchant_Skill_Kil_5010_010_p01_01")
                    {
                        new HairChanger(broadcaster, paramater.Controller.Model, effectiveDuration, paramater.Updatable);

                        // These are passed as the color changer's addColor and blendOutlineColor.
                        var mainColor = new Color(0f, 0.1764706f, 0.3137255f);
                        var darkMainColor = new Color(0f, 0.29411766f, 1f);

                        new ModelColorChanger(broadcaster, paramater.Controller.Model, effectiveDuration, paramater.Updatable, mainColor, darkMainColor);
                    }
                    break;
                case SolteRex.EnchantCategory.PerFrameBarrier:
                    // PerFrameBarrier and TimeLimit work on status objects from CharacterStatus
                    // and receive no duration.
                    new Barrior(broadcaster, paramater.CharacterStatus.Barrier);
                    break;
                case SolteRex.EnchantCategory.TimeLimit:
                    new TimeLimit(broadcaster, paramater.CharacterStatus.Enhance);
                    break;
                // Any other category gets only the effect and motion handled above.
                default:
                    break;
            }
        }

        /// <summary>
        /// エンチャントの有効時間を取得
        /// </summary>
        /// <returns>実際に作用する時間</returns>
        public TimeSpan GetEffectiveDuration()
        {
            // With HasRange every timed service lasts TimeSpan.MaxValue.
            if (paramater.HasRange)
            {
                return TimeSpan.MaxValue;
            }

            switch (paramater.Setting.Category)
            {
                case SolteRex.EnchantCategory.Growth:
                case SolteRex.EnchantCategory.Stun:
                    // Growth and stun call ToEffectiveDuration with 0 and paralysis with 2; all
                    // other categories get TimeSpan.MinValue.
                    return paramater.Setting.Values.ToEffectiveDuration(0);

                case SolteRex.EnchantCategory.Paralysis:
                    return paramater.Setting.Values.ToEffectiveDuration(2);

                default:
                    return TimeSpan.MinValue;
            }
        }
    }
}
