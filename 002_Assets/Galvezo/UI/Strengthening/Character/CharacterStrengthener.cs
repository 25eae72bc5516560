/*
 * Runs the character strengthening screen, where owned materials are fed to a character for
 * experience in exchange for gold. OnOpen gives the material selector delegates that cap selection
 * at the level limit, and it previews the stat change whenever the selection changes. Initialized
 * fills the header and preview and rebuilds the selector with the current bag and campaign rates.
 * A successful request plays a cut-in, then applies the server's gold, materials and character.
 * When the level limit is reached, the screen either opens the limit breaker through its callback
 * or simply closes.
 */
namespace Galvezo.UI.Strengthening.Character
{
	using ExperiencePoint = Galvezo.Generic.ExperiencePoint;
	using Player = Galvezo.Models.Player.Player;
	using UnityEngine;
	using SolteRex;
	using Network.Rpc;
	using Network.LobbyServer;
	using Icon;
	using Asset;
	using Asset.AssetBundle;
	using Generic;
	using UniRx;
	using UniRx.Diagnostics;
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using UI;
	using Models;
	using Models.Player;
	using Utility;
	
	public class CharacterStrengthener : Window
	{
		[SerializeField]
		private MaterialSelector materialSelector;
		[SerializeField]
		private Button invokeButton;
		[SerializeField]
		private Button autoSelectButton;
		[SerializeField]
		private Button returnButton;
		[SerializeField]
		private Button characterIconButton;
		[SerializeField]
		private CharacterStatusVariationBundle strengthStatusVariation;
		[SerializeField]
		private SyncText characterNameText;
		[SerializeField]
		private SyncText characterSubNameText;
		[SerializeField]
		private IconImage characterIcon;
		[SerializeField]
		private IconImage jankenIcon;
		[SerializeField]
		private RarityStar rarityStar;
		
		private Action openLimitBreaker;
		
		private CurrentCharacter select;
		
		public override void OnOpen()
		{
			base.OnOpen();
			// The selector calls these back to decide whether another material may be added and
			// how much experience the cap still allows.
			materialSelector.CanAddMaterial = CanAddMaterial;
			materialSelector.CalcTotalNeedExpToMaxLevel = CalcTotalNeedExpToMaxLevel;
			materialSelector.onChangeSelectMaterial += OnChangeSelectMaterial;
			
			invokeButton.onClick.AddListener( OnStrengthning );
			autoSelectButton.onClick.AddListener( OnAutoSelect );
			returnButton.onClick.AddListener( () => CloseWindow() );
			characterIconButton.onLongTap.AddListener(
				() => ControllerExtension.OpenCharacterDetailWindow( Controller.Instance, select.character ) );
		}
		
		public override void OnClose()
		{
			// Releases the voice sounds loaded in PlayDirection under the strengthening purpose.
			SoundLoader.ReleasePurpose( SoundPurpose.CharacterStrength );
			base.OnClose();
		}
		
		public override bool OnBackKey()
		{
			this.PlayBackKeySe();
			CloseWindow();
			return true;
		}
		
		public void Initialized( CurrentCharacter select, Action openLimitBreaker )
		{
			this.select = select;
			this.openLimitBreaker = openLimitBreaker;
			characterNameText.SyncName( select.character.MasterId );
			characterSubNameText.SyncRuby( select.character.MasterId );
			characterIcon.Set( IconType.Character, new IconID( select.character.Icon ) );
			jankenIcon.SetJankenIcon( Deserializer.ToJanken(select.character.JankenAttribute) );
			rarityStar.Set( select.character.Rarity );
			strengthStatusVariation.gameObject.SetActive( true );
			strengthStatusVariation.Initialize( select.character, false );
			UpdateMaterial();
		}
		
		private void OnChangeSelectMaterial()
		{
			int obtainExp = materialSelector.ObtainTotalExp;
			// With nothing selected, the preview is reset to the character's current state instead
			// of projecting a zero gain.
			if ( obtainExp <= 0 )
			{
				strengthStatusVariation.gameObject.SetActive( true );
				strengthStatusVariation.Initialize( select.character, false );
			}
			else
			{
				strengthStatusVariation.UpdateStatus( select.character, obtainExp );
			}
		}
		
		private bool CanAddMaterial()
		{
			int giveExp = materialSelector.ObtainTotalExp;
			ExperiencePoint.SettingHolderBundle holder = Locator.Instance.ExperiencePoint;
			int calcExp = holder.CalculateTotalCharacterExperiencePoint( select.character.Level ) + select.character.ExperiencePoint + giveExp;
			int afterLevel = holder.CalculateGiveExpCharacterLevel( calcExp );
			// Adding is allowed only while the projected level, uncapped here, stays below the
			// limit level.
			return afterLevel < select.character.GetLimitLevel();
		}

		private int CalcTotalNeedExpToMaxLevel()
		{
			int limitLevel = select.character.GetLimitLevel();
			ExperiencePoint.SettingHolderBundle holder = Locator.Instance.ExperiencePoint;
			int currentExp = holder.CalculateTotalCharacterExperiencePoint( select.character.Level ) + select.character.ExperiencePoint;
			int giveExp = holder.CalculateTotalCharacterExperiencePoint( limitLevel );
			// This is the total experience needed to reach the limit level minus what the
			// character already holds. A character holding 170 toward a limit needing 300 can take
			// 130 more.
			return giveExp - currentExp;
		}
		
		private void UpdateMaterial()
		{
			// The gold and experience campaign rates are read at synchronized server time and
			// passed to the selector.
			float inflationGold = Locator.Instance.Campaign.GetRate( CampaignType.CharacterStregtheningGold, TimeSynchronizer.Now );
			float inflationExp = Locator.Instance.Campaign.GetRate( CampaignType.CharacterStregtheningExp, TimeSynchronizer.Now );
			materialSelector.Setup( Player.Instance.BagInformation.GetOwnStrengtheningMaterials(), Player.Instance.BagInformation.Gold.Value, inflationGold, inflationExp, () =>
			{
				// The selector runs this callback to keep the invoke button in step with whether
				// strengthening is possible.
				invokeButton.interactable = materialSelector.CanStrength;
			} );
		}
		
		private void OnAutoSelect()
		{
			materialSelector.AutoSelect();
			if ( materialSelector.ObtainTotalExp <= 0 )
			{
				ControllerExtension.ShowSimpleDialog( Controller.Instance, new MessageId( "Msg_Str_0270" ) );
			}
		}
		
		private void OnStrengthning()
		{
			int obtainExp = materialSelector.ObtainTotalExp;
			if ( obtainExp <= 0 )
			{
				ControllerExtension.ShowSimpleDialog( Controller.Instance, new MessageId( "Msg_Str_0270" ) );
				return;
			}
			// Checks gold against the selector's total cost as well as the button state, because
			// the bag may have changed.
			if ( materialSelector.NeedsTotalGold > Player.Instance.BagInformation.Gold.Value )
			{
				ControllerExtension.ShowSimpleDialog( Controller.Instance, new MessageId( "Msg_Str_0280" ) );
				return;
			}
			var request = new StrengthenCharacterRequest();
			request.CharacterId = select.character.Id;
			List<StrengtheningMaterial> strengtheningMaterials = new List<StrengtheningMaterial>()
			{
				new StrengtheningMaterial()
				{
					Id = materialSelector.Small.MaterialId,
					Count = materialSelector.Small.SelectCount
				},
				new StrengtheningMaterial()
				{
					Id = materialSelector.Medium.MaterialId,
					Count = materialSelector.Medium.SelectCount
				},
				new StrengtheningMaterial()
				{
					Id = materialSelector.Large.MaterialId,
					Count = materialSelector.Large.SelectCount
				}
			};
			// Sizes with no selected count are left out of the request.
			request.Materials = strengtheningMaterials.Where( x => x.Count > 0 ).ToList();
			Api.Requester.Send( request, OnReceiveResult, OnReceiveError );
		}
		
		private void OnReceiveResult( StrengthenCharacterResponse result )
		{
			// Error handling stays suppressed while the cut-in plays. It is lifted on completion
			// or in OnDirectionError.
			Session.Instance.SetErrorIgnore( true );
			PlayDirection( result, () =>
			{
				Player.Instance.BagInformation.Gold.Value = result.response.Gold;
				// Updated before UpdateMaterial so the selector is rebuilt from the new bag.
				Player.Instance.BagInformation.StrengtheningMaterials = result.response.Materials;
				
				UpdateMaterial();
				
				// Replaced only inside the callback, after PlayDirection has handed the old
				// character to the cut-in as the before state.
				select.character = result.response.Character;
				
				Initialized( select, openLimitBreaker );
				
				if( result.response.MissionAchieved )
				{
					ControllerExtension.PopMissionAchiveNotice( Controller.Instance, 0 );
				}
				
				// At the level limit, a character that can still be limit broken goes on to the
				// limit breaker; any other character just closes the window.
				if ( select.character.Level >= select.character.GetLimitLevel() )
				{
					if ( select.character.IsLimitBreak() )
					{
						CloseWindow();
						openLimitBreaker();
					}
					else
					{
						CloseWindow();
					}
				}
			} );
		}
		
		private void OnReceiveError( Exception e )
		{
			// Only RpcErrorException errors with these two codes are logged; anything else passes
			// silently.
			if( e is RpcErrorException )
			{
				var error = e as RpcErrorException;
				if( error.Response.Content.Code == "material_lack" )
				{
					Debug.LogError( "素材が足りない" );
				}
				else if( error.Response.Content.Code == "golds_lack" )
				{
					Debug.LogError( "お金が足りない" );
				}
			}
		}
		
		private void PlayDirection( StrengthenCharacterResponse result, Action onOpen )
		{
			Darken.Instance.Push();
			
			SoundLoader.LoadCharacterVoice( new CharacterMasterId( result.response.Character.MasterId ), SoundPurpose.CharacterStrength )
				 .Subscribe( _ =>
				Loader.LoadAsync<GameObject>( new AssetBundlePath("cutin/strengthchar"), new AssetPath("StrengthChar.prefab"), null, null ).Subscribe( prefab =>
				{
					Darken.Instance.Pop();
					CharacterDirection strengthChar = Controller.Instance.AddWindow<CharacterDirection>( WindowType.CharacterDirection, Layer.Front );
					// Gets the pre-update select.character plus the server's new character,
					// experience and result. Completion lifts the error suppression.
					strengthChar.Play( prefab, select.character, result.response.Character, result.response.ObtainedExp, result.response.Result, () => Session.Instance.SetErrorIgnore( false ) );
					// Runs right after playback starts, not when it ends.
					onOpen();
				}, e => OnDirectionError( e, onOpen ) ).AddTo( gameObject ), e => OnDirectionError( e, onOpen ) ).AddTo( this.gameObject );
		}
		
		private void OnDirectionError( Exception e, Action onOpen )
		{
			// Logs the error, undoes the darkening and the error suppression, then runs onOpen so
			// the server result is still applied without the cut-in.
			Debug.LogException( e );
			Darken.Instance.Pop();
			Session.Instance.SetErrorIgnore( false );
			onOpen();
		}
	}
}
