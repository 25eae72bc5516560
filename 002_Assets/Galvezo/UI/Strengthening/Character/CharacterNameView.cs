/*
 * Switches between a guide view and a name view: the guide shows until SetCharacter supplies a
 * character, and UnSetCharacter restores it.
 */
namespace Galvezo.UI.Strengthening.Character
{
	using UnityEngine;
	using UnityEngine.UI;
	using Network.Rpc;
	
	public class CharacterNameView : MonoBehaviour
	{
		[SerializeField]
		private GameObject characterGuidView;
		[SerializeField]
		private GameObject characterView;
		
		[SerializeField]
		private SyncText characterNameText;
		[SerializeField]
		private SyncText characterSubNameText;
		
		private void Awake()
		{
			// Starts in the guide state, with both name texts emptied.
			UnSetCharacter();
		}
		
		public void SetCharacter( Character character )
		{
			characterGuidView.SetActive( false );
			characterView.SetActive( true );
			characterNameText.SyncName( character.MasterId );
			characterSubNameText.SyncRuby( character.MasterId );
		}
		
		public void UnSetCharacter()
		{
			characterGuidView.SetActive( true );
			characterView.SetActive( false );
			// Cleared so that stale names do not reappear when the character view is shown again.
			characterNameText.text = string.Empty;
			characterSubNameText.text = string.Empty;
		}
	}
}
