/*
 * Computes a character's effective status and its combat power. The base stats come either from
 * master tables through MockStatusCalculator or directly from a server character. Each equipped
 * card's hp, ap, atk and def are added, then enchants from the activated masteries are applied in
 * sorted order. Combat power weights every stat, scales the sum by a percentage correction and
 * rounds up; the team version first loads the cards' settings so their lookups can succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using SolteRex;
using Galvezo.Network.ActionServer;
using Network = Galvezo.Network.Rpc;

namespace Galvezo.Status
{
	using Network = Galvezo.Network.Rpc;
	public static class StatusCalculator
	{
		public static CommonStatus CalculateSkillCardStatus(Network.SkillCard card)
		{
			var mockStatusCalculatTarget = Utility.Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(card.MasterSkillCardId));
			
			// An unknown card id yields an all-zero status, so it adds nothing when summed.
			if (mockStatusCalculatTarget == null)
			{
				return new CommonStatus();
			}

			return MockStatusCalculator.CalculateStatus(mockStatusCalculatTarget, card.CurrentLevel);
		}

		/// <summary>
		/// Both Select calls are deferred, so the master lookups run only when the result is
		/// enumerated; whatever GetOrDefault returns for a card is passed to the mastery
		/// calculation unfiltered.
		/// </summary>
		private static IEnumerable<MasterySetting> GetActivateMasteries(string characterMasterId, IEnumerable<Network.SkillCard> cards)
		{
			var masterCharacterMaster = Utility.Singleton<Locator>.Instance.Character.GetOrDefaultMaster(characterMasterId);
			var masterCards = cards.Select(x => Utility.Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SkillCardId(x.MasterSkillCardId)));
			var masteryIds = GokuiCalculator.CalculateActivatedMastery(masterCharacterMaster, masterCards);
			return masteryIds.Select(x => Utility.Singleton<Locator>.Instance.Mastery.GetOrDefault(x));
		}
		
		public static CommonStatus CalculateCharacterStatus(string characterMasterId, int level, int awakenLevel)
		{
			var masterCharacter = Utility.Singleton<Locator>.Instance.Character.GetOrDefaultMaster(characterMasterId);
			var masterCharacterStatus = Utility.Singleton<Locator>.Instance.Character.GetOrDefaultStatus(masterCharacter.statusId);

			var baseStatus = MockStatusCalculator.CalculateStatus(masterCharacterStatus, level, awakenLevel);
			
			// The empty card list means no card stats are added and masteries are judged from the
			// character alone.
			return CalculateCharacterStatusInternal(baseStatus, characterMasterId, Enumerable.Empty<Network.SkillCard>());
		}

		public static CommonStatus CalculateCharacterStatus(Network.Character character, IEnumerable<Network.SkillCard> cards)
		{
			// Server-side values are used as the base instead of master-table growth, and ap is
			// taken from MaxAuraPoint.
			var baseStatus = new CommonStatus
			{
				hp = character.Status.Hp,
				ap = character.Status.MaxAuraPoint,
				atk = character.Status.Attack,
				def = character.Status.Defense,
				hpRecovery = character.Status.HpRecoveryAmountByWaiting,
				auraRecovery = character.Status.AuraRecoveryAmountByAttack,
				criticalRate = character.Status.CriticalRate,
				movingSpeed = character.Status.MovingSpeed,
			};
			
			return CalculateCharacterStatusInternal(baseStatus, character.MasterId, cards);
		}

		private static CommonStatus CalculateCharacterStatusInternal(CommonStatus baseStatus, string characterMasterId, IEnumerable<Network.SkillCard> cards)
		{
			// The + operator adds only hp, ap, atk and def, so recovery, critical rate and speed
			// stay those of the character.
			foreach (var card in cards)
			{
				baseStatus += CalculateSkillCardStatus(card);
			}
			
			var enchantIds = GetActivateMasteries(characterMasterId, cards)
				.SelectMany(x => x.enchants)
				.Select(x => x.enchantId);

			// Enchants are fed to one EnchantedCommonStatus in the order that SortApplyOrder
			// returns.
			var sortedEnchants = Utility.Singleton<Locator>.Instance.Enchant.SortApplyOrder(enchantIds);

			var enchantedStatus = new EnchantedCommonStatus(baseStatus);
			foreach (var enchant in sortedEnchants)
			{
				enchantedStatus.Calculate(enchant);
			}

			return enchantedStatus.GetValue();
		}

		public static long CalculateTotalCombatPower(Network.Character character, IEnumerable<Network.SkillCard> cards)
		{
			var status = CalculateCharacterStatus(character, cards);

			return CalculateTotalCombatPower(character.MasterId, character.AwakenLevel, status, cards);
		}

		public static long CalculateTotalCombatPower(string characterMasterId, int characterAwakenLevel, CommonStatus status, IEnumerable<Network.SkillCard> cards)
		{
			var crb = Utility.Singleton<Locator>.Instance.CombatPower.StatusCoefficient;

			double totalPower = 0.0;
			totalPower += status.hp * crb.maxHp;
			totalPower += status.ap * crb.maxAuraPoint;
			totalPower += status.atk * crb.attack;
			totalPower += status.def * crb.defense;
			totalPower += status.hpRecovery * crb.hpRecovery;
			totalPower += status.auraRecovery * crb.apRecovery;
			totalPower += status.criticalRate * crb.criticalRate;
			totalPower += status.movingSpeed * crb.movingSpeed;

			var activeMasteries = GetActivateMasteries(characterMasterId, cards);
			// The correction is a percentage summed from active masteries, the awaken level and
			// each card's skill level; a total of 5000 with a correction of 20 becomes 6000.
			var coefCorrecion = activeMasteries.Sum(x => x.totalCombatPowerCorrectionBaseValue);
			coefCorrecion += Utility.Singleton<Locator>.Instance.CombatPower.GetCharacterSkillLevelCoef(characterAwakenLevel);

			foreach (var card in cards)
			{
				coefCorrecion += Utility.Singleton<Locator>.Instance.CombatPower.GetCardSkillLevelCoef(card.SkillCurrentLevel);
			}

			totalPower *= (100f + coefCorrecion) * 0.01f;

			// Rounded up, so any fractional power counts as one more point.
			return (long)Math.Ceiling(totalPower);
		}

		public static System.IObservable<long> CalculateTeamTotalCombatPowerAsync(Network.ResponseTeam team)
		{
			// Every card's master id across all slots is registered for loading first; each value
			// the load emits is mapped to the sum of the slots' combat powers.
			var cards = team.Slots.SelectMany(x => x.SkillCards).Select(x => x.MasterSkillCardId);

			return Utility.Singleton<Locator>.Instance.SettingLoader.RegisterSkillCard(cards).StartLoadAsync()
				.Select(_ => team.Slots.Sum(x => CalculateTotalCombatPower(x.CharacterData, x.SkillCards)));
		}
	}
}
