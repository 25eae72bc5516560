/*
 * Extension methods on Controller that open and set up UI windows. Every dialog overload that
 * takes a MessageId turns it into text through Locator.Instance.Message.GetOrDefault. It then
 * falls through to a private string overload, which picks DialogError or Dialog as the window
 * type, calls AddWindow<CommonDialog> and hands over the text and callback. Public error variants
 * fix the layer to Front, and the other dialogs default to FrontBack. Navigation helpers look up
 * the FooterMenu on the BackFront layer and forward to it, doing nothing when none is present,
 * while the detail and reward helpers add a typed window and pass their arguments to its setup
 * method.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Galvezo.UI;
using Galvezo.UI.Common;
using Galvezo.UI.Dialog;
using Galvezo.UI.WebView;

namespace Galvezo
{
    public static class ControllerExtension
    {
        /// <summary>
        /// Button label ids used whenever a yes/no overload is given no label ids or strings; they
        /// are turned into text only inside the methods, each time a dialog is shown.
        /// </summary>
        static readonly SolteRex.MessageId DefaultYesId = new SolteRex.MessageId("Msg_Common_1030");
        static readonly SolteRex.MessageId DefaultNoId  = new SolteRex.MessageId("Msg_Common_1120");

        // Dialog

        public static CommonForcedDialog ShowForcedDialog( this Controller controller, SolteRex.MessageId id )
        {
            // Resolves the id to text first, so both forced dialog overloads end in the same
            // AddWindow call on the Front layer.
            return ShowForcedDialog( controller, Locator.Instance.Message.GetOrDefault( id ) );
        }

        public static CommonForcedDialog ShowForcedDialog( this Controller controller, string message )
        {
            var window = controller.AddWindow<CommonForcedDialog>( UI.WindowType.DialogForced, UI.Layer.Front );
            window.SetText( message );
            return window;
        }

        public static CommonSimpleDialog ShowSimpleDialog( this Controller controller, SolteRex.MessageId message )
        {
            string text = Locator.Instance.Message.GetOrDefault( message );
            return ShowSimpleDialog( controller, text );
        }

        public static CommonSimpleDialog ShowSimpleDialog( this Controller controller, string message )
        {
            // Unlike the forced dialog, the simple dialog goes on the FrontBack layer with its own
            // DialogSimple window type; neither passes the third AddWindow argument that the
            // CommonDialog paths set to true.
            var window = controller.AddWindow<CommonSimpleDialog>( UI.WindowType.DialogSimple, UI.Layer.FrontBack );
            window.SetText( message );
            return window;
        }

        /// <summary>
        /// The four public text overloads only fill in defaults: layer FrontBack unless one is
        /// given, error false, and onClick passed through unchanged, null included.
        /// </summary>
        public static CommonDialog ShowTextDialog( this Controller controller, SolteRex.MessageId id, Action onClick = null )
        {
            return ShowTextDialog( controller, UI.Layer.FrontBack, id, false, onClick );
        }

        public static CommonDialog ShowTextDialog( this Controller controller, UI.Layer layer, SolteRex.MessageId id, Action onClick = null )
        {
            return ShowTextDialog( controller, layer, id, false, onClick );
        }

        public static CommonDialog ShowTextDialog( this Controller controller, string message, Action onClick = null )
        {
            return ShowTextDialog( controller, UI.Layer.FrontBack, message, false, onClick );
        }

        public static CommonDialog ShowTextDialog( this Controller controller, UI.Layer layer, string message, Action onClick = null )
        {
            return ShowTextDialog( controller, layer, message, false, onClick );
        }

        /// <summary>
        /// Error variants differ from the plain ones in two ways: the layer is fixed to Front and
        /// error is true, which selects the DialogError window type.
        /// </summary>
        public static CommonDialog ShowTextErrorDialog( this Controller controller, SolteRex.MessageId id, Action onClick = null )
        {
            return ShowTextDialog( controller, UI.Layer.Front, id, true, onClick );
        }

        public static CommonDialog ShowTextErrorDialog( this Controller controller, string message, Action onClick = null )
        {
            return ShowTextDialog( controller, UI.Layer.Front, message, true, onClick );
        }

        /// <summary>
        /// Id-based counterpart of the core overload below: it only converts the id into text
        /// before delegating.
        /// </summary>
        static CommonDialog ShowTextDialog( this Controller controller, UI.Layer layer, SolteRex.MessageId id, bool error, Action onClick )
        {
            string message = Locator.Instance.Message.GetOrDefault( id );
            return ShowTextDialog( controller, layer, message, error, onClick );
        }

        /// <summary>
        /// Core of the text dialogs, which every text and text error overload reaches. Example:
        /// ShowTextErrorDialog(id) resolves id to text and arrives here with layer Front and error
        /// true, so a DialogError window is added on Front and SetTextDialog receives the text and
        /// the onClick, which may be null.
        /// </summary>
        static CommonDialog ShowTextDialog( this Controller controller, UI.Layer layer, string message, bool error, Action onClick )
        {
            UI.WindowType type = error ? UI.WindowType.DialogError : UI.WindowType.Dialog;
            var dialog = controller.AddWindow<CommonDialog>( type, layer, true );
            dialog.SetTextDialog( message, onClick );
            return dialog;
        }


        /// <summary>
        /// The yes/no overloads come in id and string families; each fills in FrontBack and error
        /// false when these are not given, and missing label arguments fall back to DefaultYesId
        /// and DefaultNoId.
        /// </summary>
        public static CommonDialog ShowYesNoDialog( this Controller controller, SolteRex.MessageId id, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, UI.Layer.FrontBack, id, DefaultYesId, DefaultNoId, false, onSelect );
        }

        public static CommonDialog ShowYesNoDialog( this Controller controller, UI.Layer layer, SolteRex.MessageId id, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, layer, id, DefaultYesId, DefaultNoId, false, onSelect );
        }

        public static CommonDialog ShowYesNoDialog( this Controller controller, SolteRex.MessageId id, SolteRex.MessageId yesId, SolteRex.MessageId noId, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, UI.Layer.FrontBack, id, yesId, noId, false, onSelect );
        }

        public static CommonDialog ShowYesNoDialog( this Controller controller, UI.Layer layer, SolteRex.MessageId id, SolteRex.MessageId yesId, SolteRex.MessageId noId, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, layer, id, yesId, noId, false, onSelect );
        }

        public static CommonDialog ShowYesNoDialog( this Controller controller, string message, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, UI.Layer.FrontBack, message, false, onSelect );
        }

        public static CommonDialog ShowYesNoDialog( this Controller controller, UI.Layer layer, string message, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, layer, message, false, onSelect );
        }

        public static CommonDialog ShowYesNoDialog( this Controller controller, string message, string yes, string no, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, UI.Layer.FrontBack, message, yes, no, false, onSelect );
        }

        public static CommonDialog ShowYesNoDialog( this Controller controller, UI.Layer layer, string message, string yes, string no, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, layer, message, yes, no, false, onSelect );
        }

        /// <summary>
        /// Error yes/no variants fix the layer to Front and pass error true, mirroring
        /// ShowTextErrorDialog.
        /// </summary>
        public static CommonDialog ShowYesNoErrorDialog( this Controller controller, SolteRex.MessageId id, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, UI.Layer.Front, id, true, onSelect );
        }

        public static CommonDialog ShowYesNoErrorDialog( this Controller controller, SolteRex.MessageId id, SolteRex.MessageId yesId, SolteRex.MessageId noId, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, UI.Layer.Front, id, yesId, noId, true, onSelect );
        }

        public static CommonDialog ShowYesNoErrorDialog( this Controller controller, string message, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, UI.Layer.Front, message, true, onSelect );
        }

        public static CommonDialog ShowYesNoErrorDialog( this Controller controller, string message, string yes, string no, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, UI.Layer.Front, message, yes, no, true, onSelect );
        }

        static CommonDialog ShowYesNoDialog( this Controller controller, UI.Layer layer, SolteRex.MessageId id, bool error, Action<bool> onSelect )
        {
            return ShowYesNoDialog( controller, layer, id, DefaultYesId, DefaultNoId, error, onSelect );
        }

        /// <summary>
        /// Resolves the message and both label ids to text, so every id-based yes/no call reaches
        /// the string core with ready-made text.
        /// </summary>
        static CommonDialog ShowYesNoDialog( this Controller controller, UI.Layer layer, SolteRex.MessageId id, SolteRex.MessageId yesId, SolteRex.MessageId noId, bool error, Action<bool> onSelect )
        {
            string message = Locator.Instance.Message.GetOrDefault( id );
            string yes = Locator.Instance.Message.GetOrDefault( yesId );
            string no = Locator.Instance.Message.GetOrDefault( noId );
            return ShowYesNoDialog( controller, layer, message, yes, no, error, onSelect );
        }

        /// <summary>
        /// String message with no labels given: the default label ids are resolved here, so it
        /// shows the same labels as the id overloads that take no labels.
        /// </summary>
        static CommonDialog ShowYesNoDialog( this Controller controller, UI.Layer layer, string message, bool error, Action<bool> onSelect )
        {
            string yes = Locator.Instance.Message.GetOrDefault( DefaultYesId );
            string no = Locator.Instance.Message.GetOrDefault( DefaultNoId );

            return ShowYesNoDialog( controller, layer, message, yes, no, error, onSelect );
        }

        /// <summary>
        /// Core of the yes/no dialogs. Example: ShowYesNoDialog(id, onSelect) comes through with
        /// layer FrontBack, the default label texts and error false, so a Dialog window is added on
        /// FrontBack and SetYesNoDialog receives the three strings and onSelect.
        /// </summary>
        static CommonDialog ShowYesNoDialog( this Controller controller, UI.Layer layer, string message, string yes, string no, bool error, Action<bool> onSelect )
        {
            UI.WindowType type = error ? UI.WindowType.DialogError : UI.WindowType.Dialog;
            var dialog = controller.AddWindow<CommonDialog>( type, layer, true );
            dialog.SetYesNoDialog( message, yes, no, onSelect );
            return dialog;
        }

		// 下メニュー

		public static UI.FooterMenu GetFooter( this Controller controller )
		{
            // Searches only the BackFront layer's canvas children and takes the first FooterMenu;
            // it returns null when there is none, which every footer helper below treats as
            // nothing to do.
            var window = controller.GetCanvasChildren(UI.Layer.BackFront).FirstOrDefault(x => x is UI.FooterMenu);
            if( window == null ) 
                return null;
            return (UI.FooterMenu)window;
		}

		//--クエスト--

		public static void OpenQuestSelectWindow( this Controller controller )
		{
            // The footer helpers share this shape: look up the footer, return silently if it is
            // absent, otherwise forward the request to FooterMenu.
            var footer = controller.GetFooter();
            if( footer == null ) 
                return;
			footer.OpenQuestSelectWindow();
		}

		//--キャラクター--

		public static void OpenCharacterStrengtheningWindow( this Controller controller )
		{
            var footer = controller.GetFooter();
            if( footer == null ) 
                return;
			footer.OpenCharacterStrengtheningWindow();
		}

		public static void OpenCharacterPieceWindow( this Controller controller )
		{
            var footer = controller.GetFooter();
            if( footer == null ) 
                return;
			footer.OpenCharacterPieceWindow();
		}
		
		//--スキルカード--

		public static void OpenSkillCardStrengtheingWindow( this Controller controller )
		{
            var footer = controller.GetFooter();
            if( footer == null ) 
                return;
			footer.OpenSkillCardStrengtheingWindow();
		}

		//--TOP--

		public static void ReturnHome( this Controller controller )
		{
            var footer = controller.GetFooter();
            if( footer == null ) 
                return;
			footer.SelectHomeButton();
		}

		/// <summary>
		/// Schedules the mission notice delay seconds ahead; with delay 2, the window is added two
		/// seconds after the call. Nothing is scheduled during the tutorial, and the tutorial flag
		/// is read only at call time, not when the timer fires.
		/// </summary>
		public static void PopMissionAchiveNotice( this Controller controller, float delay )
		{
			// チュートリアル時は開かない
			if( Models.Player.Player.Instance.IsTutorial ) return;

			// AddTo ties the subscription to the controller's GameObject, so if that object is
			// destroyed before the timer fires, the window is never added.
			Observable.Timer( TimeSpan.FromSeconds( delay ) )
				.Subscribe( _ =>
				{
					controller.AddWindow( UI.WindowType.MissionAchiveNotice, UI.Layer.FrontBack, false );
				} )
				.AddTo( controller.gameObject );
		}

		/// <summary>
		/// Routes a reward to the detail window for its kind: characters and skill cards reuse
		/// their own detail windows with the raw id value rewrapped in the matching id type, and
		/// count is used only for other reward types, which get an ItemDetail window.
		/// </summary>
		public static void OpenItemDetailWindow( this Controller controller, SolteRex.RewardType type, SolteRex.RewardID id, int count)
		{
			if( type == SolteRex.RewardType.Character )
			{
				controller.OpenCharacterDetailWindow( new SolteRex.CharacterMasterId( id.Value ) );
			}
			else if (type == SolteRex.RewardType.SkillCard)
			{
				controller.OpenSkillCardDetailWindow( new SolteRex.SkillCardId( id.Value ), true );
			}
			else
			{
				var window = controller.AddWindow<ItemDetail>( UI.WindowType.DetailItem, UI.Layer.FrontBack, true );
				window.Setup( type, id, count );
			}
		}

		//キャラクター詳細
		public static void OpenCharacterDetailWindow( this Controller controller, SolteRex.CharacterMasterId characterId )
		{
            // Both character detail overloads add the window through Controller.Instance, not the
            // controller argument, and differ only in whether Setup gets a master id or a network
            // character.
            var window = Controller.Instance.AddWindow<CharacterDetail>(UI.WindowType.DetailCharacter, UI.Layer.FrontBack, true);
            window.Setup(characterId);
		}

		public static void OpenCharacterDetailWindow( this Controller controller, Network.Rpc.Character character )
		{
            var window = Controller.Instance.AddWindow<CharacterDetail>(UI.WindowType.DetailCharacter, UI.Layer.FrontBack, true);
            window.Setup(character);
		}

		public static void OpenSkillCardDetailWindow( this Controller controller, SolteRex.SkillCardId skillCardId, bool isFinalStatuls = true )
		{
            var window = controller.AddWindow<SkillCardDetailWindow>(UI.WindowType.DetailCard, UI.Layer.FrontBack, true);
			// isFinalStatuls picks which status the window is set up with: true (the default)
			// calls SetupFinal, false calls SetupInitial.
			if( isFinalStatuls )
			{
				window.SetupFinal( skillCardId );
			}
			else
			{
				window.SetupInitial( skillCardId );
			}
		}
		
		public static void OpenSkillCardDetailWindow( this Controller controller, Network.Rpc.SkillCard skillCard )
		{
            var window = controller.AddWindow<SkillCardDetailWindow>(UI.WindowType.DetailCard, UI.Layer.FrontBack, true);
            window.Setup(skillCard);
		}

        //報酬獲得演出表示
        public static void OpenRecieveRewardPopup( this Controller controller, SolteRex.RewardType type, SolteRex.RewardID id, int count, Action onComplete = null )
        {
            // This is the only window here added with a fourth AddWindow argument; Set also
            // receives onComplete, which may be null.
            var window = controller.AddWindow<ReceiveRewardPopup>(UI.WindowType.RecieveRewardPopup, UI.Layer.FrontBack, true, true);
            window.Set(type, id, count, onComplete);
        }


        // WebView

        public static WebViewWindow ShowWebViewWindow( this Controller controller )
        {
            // Added on the Front layer through Controller.Instance and returned unconfigured, so
            // the caller sets it up.
            return Controller.Instance.AddWindow<WebViewWindow>( UI.WindowType.WebViewWindow, UI.Layer.Front );
        }
	}
} // Galvezo
