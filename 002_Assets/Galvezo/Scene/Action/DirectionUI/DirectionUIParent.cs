/*
 * Plays the battle's full-screen direction animations and the low-HP warning as children of this
 * object. Quest start and quest failure create a Spine prefab, play it, destroy it and then call
 * the caller's callback. Stage directions pick a prefab and an animation name by play type and
 * destroy themselves when done, with no callback. The low-HP warning follows reactive
 * subscriptions to the player's HP and keeps at most one DyingDirection overlay alive.
 */
using System;
using Galvezo.Character;
using Galvezo.Effect;
using Galvezo.Sound;
using Galvezo.Utility;
using SolteRex.Action;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action.DirectionUI
{
    using Action = System.Action;

    public class DirectionUIParent : MonoBehaviour
    {
        [SerializeField]
        private SpineUIController questStartSpinePrefab;

        [SerializeField]
        private SpineUIController questFailedSpinePrefab;

        [SerializeField]
        private SpineUIController wavePrefab;

        [SerializeField]
        private SpineUIController bossWaveStartSpinePrefab;

        [SerializeField]
        private SpineUIController adventPrefab;

        [SerializeField]
        private DyingDirection dyingDirectionPrefab;

        /// <summary>
        /// The one live warning instance; PlayDyingDirection checks it so repeated low-HP updates
        /// do not stack overlays.
        /// </summary>
        private DyingDirection dyingObject;

        /// <summary>
        /// HP subscription for the current character number, kept so it can be disposed before a
        /// new one is made.
        /// </summary>
        private IDisposable changeDisposable;
        
        public void QuestStart(Action onComplete)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayGameSe("se_sys_quest_start");
            
            var questStart = GameObject.Instantiate(questStartSpinePrefab);
            // worldPositionStays false keeps the prefab's local layout relative to this UI parent.
            questStart.transform.SetParent(transform, false);
            questStart.Play(() =>
            {
                // Destruction is requested before onComplete runs, so callers have no instance to
                // clean up.
                GameObject.Destroy(questStart.gameObject);
                onComplete();
            });
        }

        public void QuestFailed(Action onComplete)
        {
            var questFailed = GameObject.Instantiate(questFailedSpinePrefab);
            questFailed.transform.SetParent(transform, false);
            questFailed.Play(() =>
            {
                GameObject.Destroy(questFailed.gameObject);
                onComplete();
            });
        }
        
        /// <summary>
        /// 演出を再生する
        /// </summary>
        public void StageDirection(PlayDirection message)
        {
            // Play types not listed here do nothing. WaveInStart and WaveOutEnd share one prefab
            // and differ only in the animation name. LastAdvent plays with no sound effect.
            switch(message.playType)
            {
                case DirectionPlayType.WaveInStart:
                    PlayInternal(wavePrefab, "animation1");
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayGameSe("se_sys_wave_start");
                    break;
                case DirectionPlayType.WaveOutEnd:
                    PlayInternal(wavePrefab, "animation2");
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayGameSe("se_sys_wave_end");
                    break;
                case DirectionPlayType.BossWaveStart:
                    PlayInternal(bossWaveStartSpinePrefab, string.Empty);
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayGameSe("se_sys_boss_start");
                    break;
                case DirectionPlayType.LastAdvent:
                    PlayInternal(adventPrefab, "spi_btl_kourin_start");
                    break;
                case DirectionPlayType.BossAppear:
                    PlayInternal(adventPrefab, "spi_btl_boss_appear");
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayGameSe("se_sys_boss_start");
                    break;
            }
        }

        private void PlayInternal(SpineUIController prefab, string animation)
        {
            // Each call makes its own instance, so overlapping directions play side by side and
            // each destroys only itself.
            var spine = GameObject.Instantiate(prefab, transform, false);
            spine.Play(animation, () =>
            {
                GameObject.Destroy(spine.gameObject);
            });
        }

        /// <summary>
        /// 瀕死判定を開始
        /// </summary>
        public void SetDyingDirection(PlayerCharacter player)
        {
            // Each new CurrentNumber value rebuilds the HP subscription. Both subscriptions end
            // when the player's controller GameObject is destroyed.
            player.CurrentNumber.Subscribe(_ =>
            {
                // Disposing the previous HP subscription keeps a single HP watcher alive.
                if (changeDisposable != null)
                {
                    changeDisposable.Dispose();
                    changeDisposable = null;
                }
                
                changeDisposable = player.Status.Hp.Subscribe(hp =>
                {
                    if (hp <= 0) // 死んでたらdyingDirectionを停止
                    {
                        StopDyingDirection();
                        return;
                    }
                
                    // Example: hp 29 of max 100 gives 0.29, which is below 0.3, so the warning
                    // plays; hp 30 gives exactly 0.3, which stops it.
                    if ((float)hp / player.Status.MaxHp.Value < 0.3f && hp > 0) // hpが閾値を下回っていたら
                    {
                        PlayDyingDirection();
                    }
                    else
                    {
                        StopDyingDirection();
                    }
                }).AddTo(player.Controller.gameObject);
                
            }).AddTo(player.Controller.gameObject);
        }
        private void PlayDyingDirection()
        {
            // Already playing, so nothing is done and a single overlay remains.
            if (dyingObject != null)
            {
                return;
            }
            
            dyingObject = Instantiate(dyingDirectionPrefab);
            dyingObject.transform.SetParent(transform, false);
            dyingObject.Play();
            
        }

        public void StopDyingDirection()
        {
            // Stop destroys the instance; once it is destroyed, Unity's null comparison treats the
            // field as null, so a later PlayDyingDirection creates a new one.
            if (dyingObject != null)
            {
                dyingObject.Stop();
            }
        }
    }
}
