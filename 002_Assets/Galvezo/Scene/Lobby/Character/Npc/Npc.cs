/*
 * Represents a lobby NPC built on a prefab instance. The constructor places the root object from
 * its setting, and StartLoadModel creates the avatar and an optional effect, then starts loading
 * the model. When loading completes, a reactive display state is rechecked every frame, and each
 * change turns the root object on or off. Subclasses override CheckDisplayState and SwitchDisplay
 * with their own rules, while the base always reports DuringPeriod. Dispose raises onDestroy,
 * releases the avatar and loader, and destroys the root object.
 */
using Galvezo.Character;
using Galvezo.Character.Avatar;
using Galvezo.Environment;
using Galvezo.Network;
using Galvezo.Utility;
using Galvezo.Effect;
using SolteRex.Lobby;
using System;
using UnityEngine;
using UniRx;
using Avatar = Galvezo.Character.Avatar.Avatar;

namespace Galvezo.Scene.Lobby.Character.Npc
{
    public class Npc : IOverheadUIHolder, IDisposable
	{
		public Transform OverheadUIOrigin { get; private set; }
		public Avatar Avatar { get; private set; }
		public string Id { get; private set; }

        protected AvatarModelLoader avatarModelLoader;
		protected LobbyNpcSetting setting;
		protected EffectController effectRoot;
		protected ReactiveProperty<DisplayState> displayState;
		protected GameObject rootObject;

		protected enum DisplayState
		{
			OutOfPeriod,
			DuringPeriod,
			OffHours
		}

		/// <summary>
		/// Starts with an empty handler so the Invoke in Dispose needs no null check.
		/// </summary>
		public event System.Action onDestroy = () => { };

		public Npc(GameObject rootObject, LobbyNpcSetting setting)
		{
			this.setting = setting;
			this.Id = setting.id;
			this.rootObject = rootObject;

			// Transform.Find with a name and no path separator searches only direct children.
			this.OverheadUIOrigin = rootObject.transform.Find("OverheadUIOrigin");
			rootObject.transform.localPosition = setting.position;
			// setting.angle is a yaw in degrees around the up axis.
			rootObject.transform.localEulerAngles = Vector3.up * setting.angle;
		}

		public void StartLoadModel()
		{
            Avatar = new Avatar();
			if (!string.IsNullOrEmpty(setting.effectId))
			{
				effectRoot = Generator.Generate(setting.effectId, rootObject.transform, Vector3.zero, Quaternion.identity);
			}

			var avatarSource = new CharacterSource
			{
				BaseModel = setting.modelId,
				Motions = new System.Collections.Generic.Dictionary<string, string>
				{
					{ "motion_wait", setting.motionId },
				},
			};
			avatarModelLoader = new AvatarModelLoader(rootObject.transform, Avatar, rootObject.GetComponent<ShadowBounds>());
			// Subscribed before LoadModel, so a load that finishes at once still reaches
			// CompleteModelLoading.
			avatarModelLoader.OnCompleted += CompleteModelLoading;
			avatarModelLoader.LoadModel(avatarSource);
		}

		protected virtual void CompleteModelLoading()
		{
			// The display state exists only after the model loads, so Update and SwitchDisplay
			// never run before then.
			displayState = new ReactiveProperty<DisplayState>(CheckDisplayState());

			// ReactiveProperty pushes its current value on subscribe, so the first state is
			// applied at once; after that only changed values reach SwitchDisplay. AddTo ties both
			// subscriptions to the root object's lifetime.
			displayState.Subscribe(x => SwitchDisplay(x)).AddTo(rootObject);
			
			Observable.EveryUpdate().Subscribe(_ => Update()).AddTo(rootObject);
		}

		public virtual void Dispose()
		{
			onDestroy.Invoke();
            Avatar.Dispose();
			avatarModelLoader.Dispose();

            if (rootObject != null)
			{
				GameObject.Destroy(rootObject);
			}
		}

		protected virtual void Update()
		{
			displayState.Value = CheckDisplayState();
		}

		protected virtual DisplayState CheckDisplayState()
		{
			return DisplayState.DuringPeriod;
		}

		protected virtual void SwitchDisplay(DisplayState displayState)
		{
			switch(displayState)
			{
			case DisplayState.OutOfPeriod:
			case DisplayState.OffHours:
				rootObject.SetActive(false);
				break;
			case DisplayState.DuringPeriod:
				rootObject.SetActive(true);
				break;
			}
		}
	}
}
