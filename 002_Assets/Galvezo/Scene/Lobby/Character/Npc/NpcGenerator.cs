/*
 * Instantiates the NPC prefab and wraps it in a plain Npc or, for the Quest category, a QuestNpc
 * that gets a popup from the world-space UI generator. Model loading starts before Generate
 * returns, and the instance is named after the setting's id.
 */
using Galvezo.Utility;
using UnityEngine;

namespace Galvezo.Scene.Lobby.Character.Npc
{
    public class NpcGenerator : MonoBehaviour
	{
		[SerializeField]
		private LobbyWorldSpaceUIGenerator worldSpaceUIGenerator = null;

        [SerializeField]
		private GameObject npcPrefab = null;

		public Npc Generate(LobbyNpcSetting setting, SceneController sceneController)
		{
			GameObject rootObject = GameObject.Instantiate(npcPrefab);
			var npc = GenerateByCategory(rootObject, setting, sceneController);
			rootObject.name = setting.id;
			return npc;
		}
 
		private Npc GenerateByCategory(GameObject rootObject, LobbyNpcSetting setting, SceneController sceneController)
		{
			if (setting.category == LobbyNpcCategory.Quest)
			{
				var npc = new QuestNpc(rootObject, setting, sceneController);
				// The popup must be attached before the model load, because QuestNpc.SwitchDisplay
				// writes to it once the display state starts.
				npc.SetPopup(worldSpaceUIGenerator.GenerateNpcPopup(npc, LobbyNpcCategory.Quest).GetComponent<Popup.QuestPopup>());
				npc.StartLoadModel();
				return npc;
			}
			var normalNpc = new Npc(rootObject, setting);
			normalNpc.StartLoadModel();
			return normalNpc;
		}
	}
}
