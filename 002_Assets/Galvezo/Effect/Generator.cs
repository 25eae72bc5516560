/*
 * Spawns particle effects by id from a prefab cache, wraps each instance in a new empty root that
 * carries an EffectController, and plays a paired sound when the lowercased id is a key in
 * effectIdSeNamePairs. The basic Generate does all the spawning. The other overloads call it and
 * then add an offset and rotation, a timed destroy, or a delayed start whose lifetime is returned
 * as an IDisposable. FixedEffectRoot lazily finds a scene object named FixedEffects to act as a
 * shared parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;
using Galvezo.Asset;
using Galvezo.Sound;

namespace Galvezo.Effect
{
    public static class Generator
    {
        /// <summary>
        /// Handle returned by the delayed overload, holding the start timer subscription and, once
        /// the effect exists, its root. Dispose before the timer fires cancels the spawn; after
        /// that it destroys the root. Both fields are nulled, so a second Dispose does nothing, and
        /// Unity's null check skips a root already destroyed by the span timer.
        /// </summary>
        private class EffectDisposable : IDisposable
        {
            public GameObject RootObject { get; set; }
            public IDisposable Disposable { get; set; }

            public void Dispose()
            {
                if (Disposable != null)
                {
                    Disposable.Dispose();
                    Disposable = null;
                }
                if (RootObject != null)
                {
                    GameObject.Destroy(RootObject);
                    RootObject = null;
                }
            }
        }

        /// <summary>
        /// Maps effect id to sound name. Lookups use the lowercased id, so keys must be lowercase
        /// to match. Several ids share one sound, e.g. attack-up and send-damage-up both play
        /// se_btl_action_state_attack_up.
        /// </summary>
        private static readonly Dictionary<string, string> effectIdSeNamePairs = new Dictionary<string, string>()
        {
            {"fx_scattercoin","se_btl_common_item_drop"},
            { "fx_enemyemerge", "se_cmn_enemy_appear"},
            { "fx_enemydisappear", "se_cmn_enemy_lost"},
            {"fx_scenecardskill_in_01","se_sys_card_sainen_in" },
            {"fx_scenecardskill_out_01","se_sys_card_sainen_out" },
            {"fx_heal_00_f","se_btl_action_health" },
            {"fx_buf_atk_up_00_f","se_btl_action_state_attack_up" },
            {"fx_dbf_atk_down_00_f","se_btl_action_state_attack_down" },
            {"fx_buf_def_up_00_f","se_btl_action_state_defence_up" },
            {"fx_dbf_def_down_00_f","se_btl_action_state_defence_down" },
            {"fx_buf_atkspd_up_00_f","se_btl_action_state_attack_speed_up" },
            {"fx_dbf_atkspd_down_00_f","se_btl_action_state_attack_speed_down" },
            {"fx_buf_movespd_up_00_f","se_btl_action_state_move_speed_up" },
            {"fx_dbf_movespd_down_00_f","se_btl_action_state_move_speed_down" },
            {"fx_buf_critical_up_00_f","se_btl_action_state_critical_up" },
            {"fx_dbf_critical_down_00_f","se_btl_action_state_critical_down" },
            {"fx_buf_aprecovery_up_00_f","se_btl_action_state_ap_up" },
            {"fx_dbf_aprecovery_down_00_f","se_btl_action_state_ap_down" },
            {"fx_buf_senddamage_up_00_f","se_btl_action_state_attack_up" },
            {"fx_dbf_senddamage_down_00_f","se_btl_action_state_attack_down" },
            {"fx_buf_receivedamage_down_00_f","se_btl_action_state_defence_up" },
            {"fx_dbf_receivedamage_up_00_f","se_btl_action_state_defence_down" },
            {"fx_st_stun_00_h","se_btl_action_state_stun" },
            {"fx_st_stun_00_b","se_btl_action_electric_hit" },
            {"fx_st_poison_00_b","se_btl_action_state_poison" },
            // 護功スキル
            {"fx_gg_shield", "se_gokui_protect_barrier_start" },
            {"fx_gg_shield_break", "se_gokui_protect_barrier_break" },
            {"fx_gg_shield_end", "se_gokui_protect_barrier_out" },
            {"fx_gg_restrict_debuff", "se_gokui_bind_hit" },
            {"fx_gg_lock_effect", "se_gokui_stop_hit" },
        };

        private static Transform fixedEffectRoot = null;
        public static Transform FixedEffectRoot
        {
            get
            {
                // The search runs again on each access until it finds the object, and Unity's null
                // check also forces a new search if the cached object was destroyed. Returns null
                // when no FixedEffects object exists.
                if (fixedEffectRoot == null)
                {
                    var fixedEffectRootObject = GameObject.Find("FixedEffects");
                    if (fixedEffectRootObject != null)
                    {
                        fixedEffectRoot = fixedEffectRootObject.transform;
                    }
                }
                return fixedEffectRoot;
            }
        }

        public static EffectController Generate(string name, Transform parent)
        {
            // Lowercasing lets ids that differ only in case reach the same cache entry and sound,
            // e.g. fx_Heal_00_f becomes fx_heal_00_f and plays se_btl_action_health.
            string effectId = name.ToLower();

            GameObject effectPrefab = EffectLoader.FindCache( effectId );
            if (effectPrefab == null)
            {
                Debug.LogErrorFormat( "EffectId {0} is not exist in effect cache." , name );
                return null;
            }
            if ( effectIdSeNamePairs.ContainsKey( effectId ) )
            {
                SoundManager.Instance.PlayGameSe( effectIdSeNamePairs[effectId] );
            }
            // With no parent, the root stays at the world origin with no rotation. With a parent,
            // it is snapped to the parent's world pose, so its local position and rotation start
            // at zero.
            Transform instanceRoot = new GameObject( effectId ).transform;
            if ( parent != null )
            {
                instanceRoot.SetParent(parent);
                // エフェクト切り替えに際しての挙動が、transformなしの時と近くなるように調整
                instanceRoot.position = parent.position;
                instanceRoot.rotation = parent.rotation;
            }
            Transform temp = GameObject.Instantiate( effectPrefab ).transform;
            // worldPositionStays false keeps the prefab's own local rotation and scale relative to
            // the root. The position is then reset so the effect sits exactly on the root.
            temp.SetParent( instanceRoot, false );
            temp.localPosition = Vector3.zero;
            return instanceRoot.gameObject.AddComponent<EffectController>();
        }

        public static EffectController Generate(string name, Transform parent, Vector3 offset, Quaternion rotation)
        {
            string effectId = name.ToLower();

            EffectController controller = Generate(effectId, parent);
            if (controller == null)
            {
                return null;
            }
            Transform temp = controller.transform;
            // The offset is in the parent's space, or in world space when parent is null. The
            // rotation replaces the local rotation rather than combining with it.
            temp.localPosition += offset;
            temp.localRotation = rotation;
            return controller;
        }

        public static EffectController Generate(string name, Transform parent, Vector3 offset, Quaternion rotation, float time)
        {
            EffectController controller = Generate(name, parent, offset, rotation);
            if (controller != null)
            {
                // Destroys the whole root after time seconds; the controller is still returned at
                // once.
                GameObject.Destroy(controller.gameObject, time);
            }
            return controller;
        }

        public static IDisposable Generate(string name, Transform parent, TimeSpan start, TimeSpan span)
        {
            EffectDisposable disposable = new EffectDisposable();
            // Observable.Timer fires once after start. The subscription is tied to parent's
            // lifetime, so destroying the parent first cancels the spawn.
            disposable.Disposable =
            Observable.Timer( start)
                .Subscribe(x => { 
                    var generator = Generate(name, parent); 
                    if (generator != null)
                    {
                        disposable.RootObject = generator.gameObject;
                        // This timer is tied to the effect itself, so it is dropped if the effect
                        // is destroyed earlier, e.g. through the handle.
                        Observable.Timer(span)
                            .Subscribe(y =>
                            {
                                GameObject.Destroy(generator.gameObject);
                            })
                            .AddTo(generator);
                    }
                })
                .AddTo(parent);
            return disposable;
        }
    }
}
