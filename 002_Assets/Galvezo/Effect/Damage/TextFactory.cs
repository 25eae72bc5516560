/*
 * Spawns pooled damage numbers. Each Show method picks a DamageType, looks up its FontSetting,
 * rents a Text from the pool and plays it with ReturnText as the finish callback. Player damage
 * that has a cooperative id also adds to a per-character running total, which is shown on a
 * separately rented text. Awake sets the singleton and starts a timer that trims idle pooled texts
 * every five seconds.
 */
using SolteRex;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;

namespace Galvezo.Effect.Damage
{
	public class TextFactory : MonoBehaviour
    {
        [SerializeField] private List<FontSetting> settings = new List<FontSetting>();
        [SerializeField] private Text textPrefab;

        [Space]
        [SerializeField] private float canTotalTime;

        private static TextFactory instance;
		public static TextFactory Instance {
			get { return instance; }
		}
		/// <summary>
		/// Keyed by character id, so each character has one running total at a time.
		/// </summary>
		private Dictionary<string, TextInfomation> totalDamageList = new Dictionary<string, TextInfomation>();

        private TextPool textPool;
        private bool isQuitting;

        /// <summary>
        /// Shrink keeps half of the idle instances but never fewer than 30. With 100 idle, 50
        /// remain; with 40 idle, half would be 20, so 30 remain.
        /// </summary>
        private void Awake() {
            instance = this;
            isQuitting = false;
            textPool = new TextPool(transform, textPrefab);
            Observable.Interval(TimeSpan.FromSeconds(5)).Subscribe(_ => {
                textPool.Shrink(0.5f, 30, false);
            }).AddTo(gameObject);
        }

        /// <summary>
        /// Once destroyed, the Show methods return early, because the pool parents its texts under
        /// this object.
        /// </summary>
        private void OnDestroy() {
            isQuitting = true;
        }

        private void ShowDamageSingle(Vector3 position, int point, DamageType type) {
            if (isQuitting) return;
            var setting = TypeToSetting(type);
            var text = RentText();
            text.Play(false, false, point.ToString(), position, setting.material, setting.animationName, ReturnText);
        }

        public void ShowRecovery(Vector3 position, int point) {
            ShowDamageSingle(position, point, DamageType.Recovery);
        }

        public void ShowApDamage(Vector3 position, int damage) {
            ShowDamageSingle(position, damage, DamageType.ApDamage);
        }

		public void ShowDamageFromEnemy(Vector3 position, int damage, bool critical) {
            ShowDamageSingle(position, damage, DamageType.FromEnemy);
        }
		
		/// <summary>
		/// The default type is FromPlayer, superiority can replace it, and critical overrides both.
		/// For example, Advantage with critical gives Critical, and a superiority other than the
		/// two handled cases keeps FromPlayer.
		/// </summary>
		public void ShowDamageFromPlayer(string characterId, string skillCooperativeId, Vector3 position, int damage, JankenSuperiority superiority, bool critical) {
            if (isQuitting) return;
            
			var type = DamageType.FromPlayer;
			switch (superiority) {
				case JankenSuperiority.Advantage: type = DamageType.Advantage; break;
				case JankenSuperiority.Disadvantage: type = DamageType.Disadvantage; break;
			}
            type = critical ? DamageType.Critical : type;
            var setting = TypeToSetting(type);

			var text = RentText();
            text.Play(false, critical, damage.ToString(), position, setting.material, setting.animationName, ReturnText);

			// Only hits that carry a cooperative id contribute to a running total.
			if (!string.IsNullOrEmpty(skillCooperativeId)) {
				ShowTotalDamage(characterId, skillCooperativeId, position, damage);
			}
		}
		
		/// <summary>
		/// The first hit creates an entry and shows nothing. A different cooperative id replaces
		/// the entry. With the same id, the damage is added, and the total is redisplayed at most
		/// once every 0.16 s. For example, hits of 100 at t=0, 50 at t=0.1 and 30 at t=0.2 show 180
		/// at t=0.2.
		/// </summary>
		private void ShowTotalDamage(string characterID, string skillCooperativeId, Vector3 position, int damage) {
			if (!totalDamageList.ContainsKey(characterID)) {
				totalDamageList.Add(characterID, new TextInfomation() { cooperativeId = skillCooperativeId, damage = damage, startTime = Time.time });
			} else {
				var info = totalDamageList[characterID];
				if (skillCooperativeId != info.cooperativeId) {
					totalDamageList.Remove(characterID);
					totalDamageList.Add(characterID, new TextInfomation() { cooperativeId = skillCooperativeId, damage = damage, startTime = Time.time });
				} else {
					info.damage += damage;
					if (Time.time - info.startTime < 0.16f) return;
					info.startTime = Time.time;

					// One text per entry is reused. Replaying it makes Text.Play drop the earlier
					// watcher, so only the latest finish callback runs.
					if (info.text == null) info.text = RentText();
                    var setting = TypeToSetting(DamageType.Total);
                    // When the total finishes, the entry is removed so the next cooperative hit
                    // starts a fresh sum, and the text goes back to the pool.
                    info.text.Play(true, false, info.damage.ToString(), position, setting.material, setting.animationName, text => {
                        if (totalDamageList.ContainsKey(characterID)) 
                            totalDamageList.Remove(characterID);
                        ReturnText(text);
                    });
				}
			}
		}

        private Text RentText() {
            return textPool.Rent();
        }

        private void ReturnText(Text text) {
            textPool.Return(text);
        }

        private FontSetting TypeToSetting(DamageType type) {
            // First throws InvalidOperationException when no setting matches, so every DamageType
            // in use needs a configured entry.
            return settings.First(x => x.type == type);
        }
        
        private enum DamageType {
            FromPlayer,
            FromEnemy,
            Advantage,
            Disadvantage,
            Critical,
            Recovery,
            Total,
            ApDamage,
        }

        [Serializable]
        private struct FontSetting {
            [SerializeField] public DamageType type;
            [SerializeField] public Material material;
            [SerializeField] public string animationName;
        }

        /// <summary>
        /// This is a class, so the changes made through info update the dictionary entry in place.
        /// </summary>
        private class TextInfomation {
			public string cooperativeId;
			public float startTime;
			public int damage;
            public Text text;
		}
    }
}
