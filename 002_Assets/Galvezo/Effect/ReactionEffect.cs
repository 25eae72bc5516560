/*
 * Spawns hit and heal effects, using default ids when none is given. Hits play a hit sound and
 * place a short-lived effect one unit from the target toward the main camera, under
 * Generator.FixedEffectRoot. Heals follow the given parent for two seconds.
 */
using Galvezo.Sound;
using Galvezo.Utility;

using UnityEngine;

namespace Galvezo.Effect
{
    public static class ReactionEffectGenerator
    {
        static Transform cameraTransform;
        static Transform CameraTransform
        {
            get
            {
                if (cameraTransform == null)
                {
                    // The camera is cached on first use and looked up again only if the cached one
                    // is destroyed.
                    cameraTransform = UnityEngine.Camera.main.transform;
                }
                return cameraTransform;
            }
        }

        const string normalHitEffect = "fx_hit_00";
        const string counterHitEffect = "hit_01b";
        const string healEffect = "fx_Heal_00_f";

        public static void Hit(Transform target, Vector3 offset, string hitEffectId, float effectDurationForSeconds = 1.0f)
        {
            string hitEffect = string.IsNullOrEmpty(hitEffectId) ? normalHitEffect : hitEffectId;
            Hit(target.position, offset, hitEffect, effectDurationForSeconds);
        }

        public static void HitInCounterStun(Transform target, Vector3 offset, string hitEffectId, float effectDurationForSeconds = 1.0f)
        {
            string hitEffect = string.IsNullOrEmpty(hitEffectId) ? counterHitEffect : hitEffectId;
            Hit(target.position, offset, hitEffect, effectDurationForSeconds);
        }

        static void Hit(Vector3 targetPosition, Vector3 offset, string hitEffectId, float effectDurationForSeconds)
        {
            SoundManager.Instance.PlayGameSe("se_btl_action_attack_hit");

            // Moving the effect toward the camera keeps it in front of the target. E.g. a target
            // at (0,0,0), camera at (0,0,10) and offset (0,1,0) give a position of (0,1,1).
            Vector3 direction = (CameraTransform.position - targetPosition).normalized;

            float distance = 1.0f;
            Vector3 position = direction * distance + offset + targetPosition;
            Generator.Generate(hitEffectId, Generator.FixedEffectRoot, position, Quaternion.identity, effectDurationForSeconds);
        }

        public static void Heal(Transform parent, string hitEffectId)
        {
            string healTargetEffect = string.IsNullOrEmpty(hitEffectId) ? healEffect : hitEffectId;
            // Generator lowercases the id, so the mixed-case default still matches its cache entry
            // and the heal sound.
            Generator.Generate(healTargetEffect, parent, Vector3.zero, Quaternion.identity, 2.0f);
        }
    }
}
