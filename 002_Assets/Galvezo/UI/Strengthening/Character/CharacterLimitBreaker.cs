/*
 * Shows the limit-break screen for one character: the needed materials against the bag, the gold
 * cost, and a button that sends the limit-break request. OnOpen wires the buttons and collects the
 * material slots. Initialized must come next; it fills the view and sets the enoughGold and
 * enoughMaterial flags through UpdateMaterial. After a confirmed request succeeds, PlayDirection
 * starts a cut-in, and its callback applies the server's gold, materials and character. If the new
 * level cap is above the character's level, it hands over to the strengthening screen.
 */
namespace Galvezo.UI.Strengthening.Character
{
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
	using System.Collections.Generic;
	using System.Linq;
	using UI;
	using Models;
	using Models.Player;
	
	public class CharacterLimitBreaker : Window
	{
		[SerializeField]
		private Transform materialRoot;
		[SerializeField]
		private IconImage characterIcon;
		[SerializeField]
		private IconImage jankenIcon;
		[SerializeField]
		private RarityStar rarityStar;
		[SerializeField]
		private LimitBreakStatus limitBreakStatus;
		[SerializeField]
		private SyncText characterNameText;
		[SerializeField]
		private SyncText characterSubNameText;
		[SerializeField]
		private SyncText needGold;
		[SerializeField]
		private GameObject[] materialRoots;
		[SerializeField]
		private UnityEngine.UI.Button invokeButton;
		[SerializeField]
		private UnityEngine.UI.Button returnButton;
		[SerializeField]
		private Button characterIconButton;
		
		/// <summary>
		/// Recomputed by UpdateMaterial. Both flags gate the invoke button and are rechecked in
		/// OnLimitBreak.
		/// </summary>
		private bool enoughGold = false;
		private bool enoughMaterial = false;
		
		private Action openStrengthener = () => {};
		
		private CurrentCharacter select;
		
		/// <summary>
		/// Holds one inner array per materialRoots entry, filled in OnOpen.
		/// </summary>
		private List<MaterialItem[]> materialJaggedArray = new List<MaterialItem[]>();
		
		/// <summary>
		/// Flattens the groups in order. UpdateMaterial pairs slot i with needArray[i] and with
		/// MaterialSize value i.
		/// </summary>
		private MaterialItem[] materialList => materialJaggedArray.SelectMany( x => x ).ToArray();

        private readonly IconID specialIconID = new IconID( "Icon_CharaEvoMat_Special" );
		/// <summary>
		/// All special materials share one icon. Any other material uses "Icon_" plus its id, so id
		/// "M01" gives "Icon_M01".
		/// </summary>
		private IconID GetIconId( LimitBreakMaterialSetting setting ) => setting.special ? specialIconID : new IconID( "Icon_" + setting.id );

		public CharacterLimitBreaker() : base()
		{
		}
		
		public override void OnOpen()
		{
			base.OnOpen();
			invokeButton.onClick.AddListener( OnInvoke );
			returnButton.onClick.AddListener( () => CloseWindow() );
			characterIconButton.onLongTap.AddListener(
				() => ControllerExtension.OpenCharacterDetailWindow( Controller.Instance, select.character ) );
			foreach ( var roots in materialRoots )
			{
				// Must run before Initialized, because UpdateMaterial reads its slots from this
				// list.
				materialJaggedArray.Add( roots.GetComponentsInChildren<MaterialItem>().ToArray() );
			}
		}
		
		public override bool OnBackKey()
		{
			this.PlayBackKeySe();
			CloseWindow();
			return true;
		}
		
		public void Initialized( CurrentCharacter select, Action openStrengthener )
		{
			this.select = select;
			this.openStrengthener = openStrengthener;
			characterNameText.SyncName( select.character.MasterId );
			characterSubNameText.SyncRuby( select.character.MasterId );
			characterIcon.Set( IconType.Character, new IconID( select.character.Icon ) );
			jankenIcon.SetJankenIcon( Deserializer.ToJanken(select.character.JankenAttribute) );
			rarityStar.Set( select.character.Rarity );
			limitBreakStatus.gameObject.SetActive( true );
			limitBreakStatus.Initialize( select.character );
			UpdateMaterial();
			invokeButton.interactable = enoughGold && enoughMaterial;
		}
		
		private void UpdateMaterial()
		{
			// Rarity is shifted down by one before the cast, so Rarity 3 looks up cost row 2 at
			// the current limit-break level.
			LevelUpCostSetting invokeCostSetting = Locator.Instance.Strengthening.GetOrDefaultLimitBreakCost( ( CharacterRarity )( select.character.Rarity - 1 ), select.character.LimitBreakingLevel );
			IEnumerable<LimitBreakMaterialSetting> materialSettings = Locator.Instance.Strengthening.GetOrDefaultLimitBreakMaterials(
				Deserializer.ToNen(select.character.NenType) );
			List<LimitBreakingMaterial> materials = Player.Instance.BagInformation.LimitBreakingMaterials;
			// Starts true and is only narrowed by SetMaterial, so it stays true when no material
			// is needed at all.
			enoughMaterial = true;
			int[] needArray = { invokeCostSetting.needSmallMaterial, invokeCostSetting.needMediumMaterial, invokeCostSetting.needLargeMaterial, invokeCostSetting.needSpecialMaterial };
			for ( int i = 0; i < materialList.Length; i++ )
			{
				// Each slot is hidden first. Only a slot with a positive need is shown again, so a
				// zero need never touches enoughMaterial.
				materialList[i].gameObject.SetActive( false );
				if ( needArray[i] > 0 )
				{
                    SetMaterial( materialList[ i ], ( MaterialSize )i, needArray[ i ], materials, materialSettings );
				}
			}
			foreach ( var materialList in materialJaggedArray )
			{
				// A group's parent stays visible only when one of its items is active and enabled.
				materialList.First().transform.parent.gameObject.SetActive( materialList.Any( x => x.isActiveAndEnabled ) );
			}
			enoughGold = invokeCostSetting.needGold <= Player.Instance.BagInformation.Gold.Value;
			needGold.SyncFormat( new MessageId( "Msg_Str_0130" ), new object[] { invokeCostSetting.needGold } );
			needGold.color = enoughGold ? Color.white : Color.red;
		}
		
		private void SetMaterial( MaterialItem material, MaterialSize size, int need, List<LimitBreakingMaterial> hasMaterials, IEnumerable<LimitBreakMaterialSetting> materialSettings )
		{
            LimitBreakMaterialSetting setting = materialSettings.FirstOrDefault( x => x.size == size );
			// A material not found in the bag counts as zero held.
			LimitBreakingMaterial hasMaterial = hasMaterials.FirstOrDefault( x => x.Id == setting.id );
			
			int count = hasMaterial != null ? hasMaterial.Count : 0;
			
			material.gameObject.SetActive( true );
			material.Setup( setting.id, GetIconId( setting ), count, need );
			
			// Accumulates with AND: one slot with need 5 and count 3 blocks the break even if
			// every other slot suffices.
			enoughMaterial = enoughMaterial && need <= count;
		}
		
		private void OnInvoke()
		{
			ControllerExtension.ShowYesNoDialog( Controller.Instance, new MessageId( "Msg_Str_0250" ), new MessageId( "Msg_Common_1040" ), new MessageId( "Msg_Common_1130" ), ( answer ) =>
			{
				if( answer )
				{
					OnLimitBreak();
				}
			});
		}
		
		private void OnLimitBreak()
		{
			// Gold is checked first, so a player short of both gold and materials sees only the
			// gold dialog.
			if ( !enoughGold ) 
			{
				ControllerExtension.ShowSimpleDialog( Controller.Instance, new MessageId( "Msg_Str_0280" ) );
				return;
			}
			if ( !enoughMaterial )
			{
				ControllerExtension.ShowSimpleDialog( Controller.Instance, new MessageId( "Msg_Str_0270" ) );
				return;
			}
			var request = new LimitBreakCharacterRequest();
			request.CharacterId = select.character.Id;
			
			Api.Requester.Send( request, OnRecvLimitBreak, OnError );
		}

        private void OnRecvLimitBreak( LimitBreakCharacterResponse res)
        {
			// Lifted again when the cut-in reports completion or when loading fails.
			Session.Instance.SetErrorIgnore( true );
			// The callback applies the result only after the cut-in starts, so the direction
			// window still receives the pre-break character.
			PlayDirection(res, () =>
			{
				Player.Instance.BagInformation.Gold.Value = res.response.Gold;
				Player.Instance.BagInformation.LimitBreakingMaterials = res.response.Materials;
				select.character = res.response.Character;
				Initialized( select, openStrengthener );
				if ( select.character.Level < select.character.GetLimitLevel() )
				{
					CloseWindow();
					openStrengthener();
				}
			} );
		}

		private void OnError( RpcErrorException e )
		{
			// Only these three codes are logged; any other code is ignored.
			if ( e.Response.Content.Code == "golds_lack" )
			{
				Debug.LogError( "お金がたりない" );
			}
			else if ( e.Response.Content.Code == "material_lack" )
			{
				Debug.LogError( "素材が足りない" );
			}
			else if ( e.Response.Content.Code == "invalid" )
			{
				Debug.LogError( "なんか失敗" );
			}
		}

        private void PlayDirection( LimitBreakCharacterResponse res, Action onOpen )
        {
            // On a load failure, this undoes the darkening and the error suppression, then still
            // runs onOpen so the result is applied without a cut-in.
            Action<Exception> onFail = _ => { Darken.Instance.Pop(); Session.Instance.SetErrorIgnore( false ); onOpen(); };
            Darken.Instance.Push();
            // The voice loads first, then the cut-in prefab. Both subscriptions end when this
            // GameObject is destroyed.
            SoundLoader.LoadCharacterVoice( new CharacterMasterId( res.response.Character.MasterId ), SoundPurpose.CharacterStrength )
                .Subscribe( _ => Loader.LoadAsync<GameObject>( new AssetBundlePath("cutin/limitbreak"), new AssetPath("Gentotsu.prefab"), null, null ).Subscribe( prefab =>
                {
                    Darken.Instance.Pop();
                    LimitBreakDirection limitBreak = Controller.Instance.AddWindow<LimitBreakDirection>( WindowType.CharacterLimitBreakDirection, Layer.Front );
                    limitBreak.Play( prefab, select.character, res.response.Character.GetLimitLevel(), () => Session.Instance.SetErrorIgnore( false ) );
                    // Runs right after Play starts, not when the cut-in ends.
                    onOpen();
                }, onFail ).AddTo( gameObject ), onFail ).AddTo( this.gameObject );
        }
	}
}
