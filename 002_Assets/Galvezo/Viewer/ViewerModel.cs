/*
 * Shared viewer state, created by ViewerController and handed to the operation window. Reactive
 * properties carry requests that ViewerController handles when they change. The plain bool
 * properties are flags with no notification, and the Auto flags are polled every frame. The
 * defaults are 30 fps, a time scale of 1 but disabled, a camera zoom of 1, and no host, map or
 * character.
 */
using Galvezo.Scene.Action;
using Galvezo.Utility.Config;
using Galvezo.Viewer.Character;
using UniRx;
using UnityEngine;
using SolteRex;

namespace Galvezo.Viewer
{
	public class ViewerModel
	{
		public ViewerModel()
		{
			Loaded = false;
			// Fps and CameraZoom are subscribed without Skip, so these starting values are applied
			// as soon as ViewerController subscribes.
			Fps = new IntReactiveProperty(30);
			HostData = new ReactiveProperty<NetworkHostData>();
			AutoAttack = false;
			AutoWaza = false;
			AutoChange = false;
			AutoFlick = false;
			IsTimeScale = new BoolReactiveProperty();
			TimeScale = new FloatReactiveProperty(1);
			Character = null;
			CurrentMapName = new StringReactiveProperty();
			CurrentCharacterId = new StringReactiveProperty();
			CurrentAppearanceId = new ReactiveProperty<AppearanceId>();
			PlayMotion = new StringReactiveProperty();
			PlayEnemySkill = new ReactiveProperty<SkillID>();
			CameraZoom = new FloatReactiveProperty(1);
			// ReactiveProperty notifies only on change, so setting true again while already true
			// triggers nothing. The value must return to false before the next reset or toggle.
			CameraReset = new BoolReactiveProperty(false);
			ToggleCameraMode = new BoolReactiveProperty(false);
			// A Subject holds no value, so every OnNext requests a presentation, even when called
			// repeatedly.
			PlayVictoryDirection = new Subject<Unit>();
		}

		public bool Loaded { get; set; }
		public ReactiveProperty<NetworkHostData> HostData { get; private set; }
		public IntReactiveProperty Fps { get; private set; }
		public BoolReactiveProperty IsTimeScale { get; private set; }
		public FloatReactiveProperty TimeScale { get; private set; }
		public StringReactiveProperty CurrentMapName { get; private set; }
		/// <summary>
		/// Set and cleared by ViewerController when the character is created or destroyed.
		/// </summary>
		public ViewerCharacter Character { get; set; }
		public StringReactiveProperty CurrentCharacterId { get; private set; }
		public ReactiveProperty<AppearanceId> CurrentAppearanceId { get; private set; }
		public StringReactiveProperty PlayMotion { get; private set; }
		public bool AutoAttack { get; set; }
		public bool AutoWaza { get; set; }
		public bool AutoChange { get; set; }
		public bool AutoFlick { get; set; }
		public ReactiveProperty<SkillID> PlayEnemySkill { get; private set; }
		public FloatReactiveProperty CameraZoom { get; private set; }
		public BoolReactiveProperty CameraReset { get; private set; }
		public BoolReactiveProperty ToggleCameraMode { get; private set; }
		public Subject<Unit> PlayVictoryDirection { get; private set; }
	}
}
