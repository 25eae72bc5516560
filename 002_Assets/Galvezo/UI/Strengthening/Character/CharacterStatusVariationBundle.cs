/*
 * Displays a character's level, experience and four stats, and previews their change. It can
 * preview gaining an amount of experience, or show the difference between two known character
 * states. Initialize must run first, because it finds the level display that every SetLevel
 * overload writes to.
 */
namespace Galvezo.UI.Strengthening.Character
{
	using ExperiencePoint = Galvezo.Generic.ExperiencePoint;
	using UnityEngine;
	using Network.Rpc;
	using Generic;
	using Status;
	
	public class CharacterStatusVariationBundle : StatusVariationBundle
	{
		protected LevelVariation levelVariation;
		
		/// <summary>
		/// Chooses the LevelVariation.Setup overload; only the false branch passes the starting
		/// experience.
		/// </summary>
		private bool isDirection = true;
		
		public void Initialize( Character character, bool isDirection = true )
		{
			this.isDirection = isDirection;
			// Requires a child named "Level" that carries a LevelVariation.
			levelVariation = transform.Find( "Level" ).GetComponent<LevelVariation>();
			SetLevel( character );
			
			InitializeInternal( character.Status.Hp, character.Status.MaxAuraPoint, character.Status.Attack, character.Status.Defense );
		}
		
		public void UpdateStatus( Character character, int obtainExp )
		{
			ExperiencePoint.SettingHolderBundle holder = Locator.Instance.ExperiencePoint;
			CharacterMasterSetting masterSetting = Locator.Instance.Character.GetOrDefaultMaster( character.MasterId );
			CharacterStatusSetting statusSetting = Locator.Instance.Character.GetOrDefaultStatus( masterSetting.statusId );
			
			int limitLevel = character.GetLimitLevel();
			int beforeExp = character.ExperiencePoint;
			// Converts to total experience: if level 5 needs 100 in total, the character holds 20
			// and gains 50, then calcExp is 170.
			int calcExp = holder.CalculateTotalCharacterExperiencePoint( character.Level ) + character.ExperiencePoint + obtainExp;
			// Capped at the limit level, so surplus experience never lifts the preview past the
			// cap.
			int afterLevel = Mathf.Min( holder.CalculateGiveExpCharacterLevel( calcExp ), limitLevel );
			// At the cap both values show 0; otherwise afterExp is the remainder past afterLevel's
			// total, so a total of 150 for level 6 leaves 20.
			int afterExp = afterLevel >= limitLevel ? 0 : calcExp - holder.CalculateTotalCharacterExperiencePoint( afterLevel );
			int afterNextExp = afterLevel >= limitLevel ? 0 : holder.CalculateNeedCharacterExperiencePoint( afterLevel );
			
			CommonStatus currentStatus = new CommonStatus() { hp = character.Status.Hp, ap = character.Status.MaxAuraPoint, atk = character.Status.Attack, def = character.Status.Defense };
			// The projected stats come from the status table at afterLevel, not from the server.
			CommonStatus afterStatus = MockStatusCalculator.CalculateStatus( statusSetting, afterLevel, character.AwakenLevel );
			
			SetLevel(
				limitLevel,
				character.Level,
				afterLevel,
				beforeExp,
				afterExp,
				afterNextExp );
			UpdateStatusInternal( currentStatus, afterStatus );
		}
		
		public void UpdateStatus( Character before, Character after )
		{
			CommonStatus currentStatus = new CommonStatus() { hp = before.Status.Hp, ap = before.Status.MaxAuraPoint, atk = before.Status.Attack, def = before.Status.Defense };
			CommonStatus afterStatus = new CommonStatus() { hp = after.Status.Hp, ap = after.Status.MaxAuraPoint, atk = after.Status.Attack, def = after.Status.Defense };
			
			SetLevel( before, after );
			UpdateStatusInternal( currentStatus, afterStatus );
		}
		
		private void SetLevel( Character character )
		{
			SetLevel( character, character );
		}
		
		private void SetLevel( Character before, Character after )
		{
			int limit = after.GetLimitLevel();
			// At the limit level there is no next threshold, so 0 is used.
			int nextExp = after.Level == limit ? 0 : Locator.Instance.ExperiencePoint.CalculateNeedCharacterExperiencePoint( after.Level );
			SetLevel(
				limit,
				before.Level,
				after.Level,
				before.ExperiencePoint,
				after.ExperiencePoint,
				nextExp );
		}
		
		private void SetLevel( int maxLevel, int currentLevel, int afterLevel, int beforeExp, int afterExp, int nextExp )
		{
			if( isDirection )
			{
				levelVariation.Setup( maxLevel, currentLevel, afterLevel, afterExp, nextExp );
			}
			else
			{
				levelVariation.Setup( maxLevel, currentLevel, afterLevel, beforeExp, afterExp, nextExp );
			}
		}
	}
}
