/*
 * Chooses a debug window prefab by scene name and instantiates it under the UI's FrontCanvas when
 * a four-finger touch begins; later four-finger touches toggle that window instead. Loading the
 * Title, Lobby or Action scene records the new scene name and closes and destroys any open window,
 * so the next touch builds the window for that scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using Galvezo.Utility;

namespace Galvezo.DebugCommand
{
	public class DebugController : MonoBehaviour
	{
		static DebugController instance;
		
		[SerializeField]
		LobbyDebugWindow lobbyDebugWindowPrefab;
		[SerializeField]
		ActionDebugWindow actionDebugWindowPrefab;
		
		DebugWindow windowInstance;
		
		string currentScene;
		
		DebugWindow CurrentScenePrefab {
			get {
				// Only Action and Lobby have windows; any other scene, Title included, gives null,
				// and then no window is created.
				if (currentScene == "Action") {
					return actionDebugWindowPrefab;
				} else if (currentScene == "Lobby") {
					return lobbyDebugWindowPrefab;
				} else {
					return null;
				}
			}
		}
		
		Transform ParentTransform {
			get {
				var parent = GameObject.Find("UiController/FrontCanvas");
				
				if (parent == null) {
					return null;
				}
				
				return parent.transform;
			}
		}
		
		void Awake()
		{
			Destroy(gameObject);
		}
		
		void OnDestroy()
		{
			if (instance != null)
			{
				instance = null;
				SceneManager.sceneLoaded -= OnSceneLoaded;
			}
		}
		
		void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
		{
			if (scene.name == "Title" || scene.name == "Lobby" || scene.name == "Action")
			{
				// Reloading the scene that is already current keeps the existing window.
				if (currentScene == scene.name)
				{
					return;
				}
				
				currentScene = scene.name;
				
				if (windowInstance != null)
				{
					windowInstance.CloseWindow();
					Destroy(windowInstance.gameObject);
				}
			}
		}
		
		void Update()
		{
			// Fires on the frame in which the touch at index 3 begins while exactly four touches
			// are down; holding the fingers still does not repeat, because that touch has left the
			// Began phase.
			if (Input.touchCount == 4 && Input.touches[3].phase == TouchPhase.Began)
			{
				if (windowInstance == null)
				{
					CreateDebugWindowInstance();
				}
				else
				{
					ToggleDebugWindow();
				}
			}
		}
		
		void OnRenderObject()
		{
			if (windowInstance == null)
			{
				return;
			}
			
			// Forwards Unity's render callback to the window, whose base implementation does
			// nothing.
			windowInstance.OnRenderObject();
		}
		
		void CreateDebugWindowInstance()
		{
			if (currentScene == "Title")
			{
				return;
			}
			
			var prefab = CurrentScenePrefab;
			
			if (prefab == null)
			{
				return;
			}
			
			var parent = ParentTransform;
			
			if (parent == null)
			{
				return;
			}
			
			windowInstance = Instantiate(prefab);
			windowInstance.transform.SetAsFirstSibling();
			// Passing false keeps the prefab's local position, rotation and scale instead of
			// preserving its world placement.
			windowInstance.transform.SetParent(parent, false);
		}
		
		void ToggleDebugWindow()
		{
			if (windowInstance == null)
			{
				return;
			}
			
			windowInstance.ToggleDisplay();
		}
	}
}
