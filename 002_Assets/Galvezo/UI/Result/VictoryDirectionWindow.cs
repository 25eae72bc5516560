/*
 * Plays the quest-clear presentation. It loads a character model, renders it through a spawned
 * camera into a screen-sized texture, and runs the Spine animations, victory voice and optional
 * effect. After silhouetteCaptureTime it captures a silhouette of the model, discards the model
 * and camera, slides the silhouette image, and closes four seconds later. Play fills the avatar,
 * loader, camera and texture fields step by step through callbacks. DisposeAvatar and the
 * faded-out OnClose tear them down again and then invoke the caller's onCompleted.
 */
using Galvezo.Asset;
using Galvezo.Character;
using Galvezo.Character.Avatar;
using Galvezo.Effect;
using Galvezo.Models.Player;
using Galvezo.Sound;
using Galvezo.Utility;
using SolteRex;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Result
{
	using Player = Galvezo.Models.Player.Player;
	using Camera = UnityEngine.Camera;
	public class VictoryDirectionWindow : Window
	{
		[SerializeField]
		private SpineUIController frontAnimation;
		[SerializeField]
		private SpineUIController backAnimation;
		[SerializeField]
		private Text playerNameText;
		[SerializeField]
		private SyncText questNameText;
		[SerializeField]
		private SyncText clearTimeText;

		[SerializeField]
		private RawImage frontImage;
		[SerializeField]
		private RawImage silhouetteImage;
		[SerializeField]
		private Shader effectSilhouetteShader;
		[SerializeField]
		private GameObject cameraPrefab;
		[SerializeField]
		private float silhouetteCaptureTime = 2f;

		private GameObject characterObject;
		private Camera currentCamera;
		private Galvezo.Character.Avatar.Avatar avatar;
		private AvatarModelLoader avatarModelLoader;
		private RenderTexture frontTexture;
		private RenderTexture silhouetteTexture;
		private Material effectSilhouetteMaterial;
		private IDisposable disposable;
		/// <summary>
		/// Starts as a no-op; Play replaces it, and OnClose invokes it once teardown is done.
		/// </summary>
		private Action onCompleted = () => { };

		public override void OnOpen()
		{
			base.OnOpen();

			// The back animation's Button closes the window; the listener is added on every open.
			backAnimation.GetComponent<Button>().onClick.AddListener(CloseWindow);
		}

		public override void OnClose()
		{
			Fader.Instance.FadeOut(0.3f, FadeMask.Horizontal, () =>
			{
				// No textures means Play returned early or the fade-in had not yet run, so only
				// the base close and the callback are needed.
				if (frontTexture == null && silhouetteTexture == null)
				{
					base.OnClose();
					onCompleted();
					return;
				}

				// 画面エフェクト用素材のdestroy
				DestroyImmediate(effectSilhouetteMaterial);
				effectSilhouetteMaterial = null;

				// フロントシルエット用カラーRenderTextureの破棄
				if (frontTexture != null)
				{
					frontTexture.Release();
					Destroy(frontTexture);
					frontTexture = null;
				}

				// バックシルエット用モノRenderTextureの破棄
				if (silhouetteTexture != null)
				{
					silhouetteTexture.Release();
					Destroy(silhouetteTexture);
					silhouetteTexture = null;
				}

				// シルエット用の画像onを防止
				if (disposable != null)
				{
					// Stops whichever timer is pending, the capture one or the auto-close one, so
					// neither fires after teardown.
					disposable.Dispose();
				}

				// The avatar is usually gone already after the capture; DisposeAvatar null-checks
				// each field, so calling it twice is harmless.
				DisposeAvatar();

				base.OnClose();
				onCompleted();
			}, false);
		}

		public override bool OnBackKey()
		{
			PlayBackKeySe();
			// 専用オートボタンを表示した際の仕様が未定のため、CloseWindow()
			CloseWindow();

			return true;
		}

		/// <summary>
		/// モデルとカメラを破棄
		/// </summary>
		private void DisposeAvatar()
		{
			if (avatar != null)
			{
				avatar.Dispose();
				avatar = null;
			}

			if (avatarModelLoader != null)
			{
				avatarModelLoader.Dispose();
				avatarModelLoader = null;
			}

			if (characterObject != null)
			{
				Destroy(characterObject);
				characterObject = null;
			}

			if (currentCamera != null)
			{
				Destroy(currentCamera.gameObject);
				currentCamera = null;
			}
		}

		/// <summary>
		/// Loads the model first. The camera is spawned only after loading completes, and the front
		/// texture, animations, voice and capture timer start only after the fade-in.
		/// </summary>
		public void Play(string playerName, string questName, TimeSpan clearTime, string modelId, string motionId, string effectId, string characterId, Action onCompleted)
		{
			this.onCompleted = onCompleted;

			// With no model or motion there is nothing to show. CloseWindow runs immediately, and
			// OnClose still calls onCompleted because no textures exist.
			if (string.IsNullOrEmpty(modelId) || string.IsNullOrEmpty(motionId))
			{
				CloseWindow();
				return;
			}

			SoundManager.Instance.PlaySystemSe("se_sys_quest_clear");

			playerNameText.text = playerName;
			questNameText.text = questName;
			// Uses only the Hours component, so days are dropped; 1 h 5 min 9 s shows "01:05:09",
			// and 1 day 2 h 3 min 4 s shows "02:03:04".
			clearTimeText.text = string.Format("{0:00}:{1:00}:{2:00}", clearTime.Hours, clearTime.Minutes, clearTime.Seconds);

			// チュートリアル中はハートの名前を表示しない
			if (Player.Instance.IsTutorial)
			{
				playerNameText.enabled = false;
			}

			CreateModel(modelId, motionId, obj =>
			{
				characterObject = obj;

				currentCamera = Instantiate(cameraPrefab).GetComponent<Camera>();

				Fader.Instance.FadeIn(0.3f, () =>
				{
					// フロントシルエット用カラーRenderTexture
					frontTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);

					frontImage.gameObject.SetActive(true);
					frontImage.texture = frontTexture;
					currentCamera.targetTexture = frontTexture;

					PlaySpine();

					CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(characterId, CharacterVoicePlayer.CommonCharacterVoiceCategory.Victory);

					// モデルのポージング
					avatar.Motion.CrossFade("motion_wait", TimeSpan.MaxValue, TimeSpan.Zero, 1f);

					// The effect is parented to the model root, so it is destroyed with
					// characterObject in DisposeAvatar.
					if (!string.IsNullOrEmpty(effectId))
					{
						Generator.Generate(effectId, obj.transform);
					}

					// The first timer disposes itself, then reassigns disposable to the auto-close
					// timer, so OnClose always disposes whichever one is live.
					disposable = Observable.Timer(TimeSpan.FromSeconds(silhouetteCaptureTime)).Subscribe(_ =>
					{
						disposable.Dispose();
						// バックシルエット表示
						CaptureSilhouette();

						// The camera is still needed inside CaptureSilhouette, so the model and
						// camera can only be destroyed after it returns.
						DisposeAvatar();

						// Slides the silhouette image to (-20, 20) over one second with cubic
						// ease-out.
						LeanTween.move(silhouetteImage.rectTransform, new Vector2(-20f, 20f), 1f).setEaseOutCubic();

						disposable = Observable.Timer(TimeSpan.FromSeconds(4)).Subscribe(x =>
						{
							CloseWindow();
						}).AddTo(gameObject);
					}).AddTo(gameObject);
				}, false);
			});
		}

		/// <summary>
		/// Renders the camera twice into single-channel textures, once over a black background and
		/// once over a white one. The shader material receives both as _BlackMap and _WhiteMap and
		/// blits its result into silhouetteTexture. The material and silhouetteTexture live until
		/// OnClose; the two temporaries are freed here.
		/// </summary>
		private void CaptureSilhouette()
		{
			silhouetteTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
			// 黒と白でカメラを描画して比較するためのもの
			var tempTextureB = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.R8);
			var tempTextureW = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.R8);

			// フロントシルエット表示
			currentCamera.cullingMask &= ~(1 << LayerMask.NameToLayer("IgnoreSilhouette"));
			silhouetteImage.gameObject.SetActive(true);
			silhouetteImage.texture = silhouetteTexture;

			effectSilhouetteMaterial = new Material(effectSilhouetteShader);

			// 特定色で画面全体をクリアして描画する。
			currentCamera.targetTexture = tempTextureB;
			currentCamera.clearFlags = CameraClearFlags.SolidColor;
			currentCamera.backgroundColor = Color.black;
			currentCamera.Render();
			currentCamera.targetTexture = tempTextureW;
			currentCamera.clearFlags = CameraClearFlags.SolidColor;
			currentCamera.backgroundColor = Color.white;
			currentCamera.Render();

			effectSilhouetteMaterial.SetTexture("_BlackMap", tempTextureB);
			effectSilhouetteMaterial.SetTexture("_WhiteMap", tempTextureW);
			Graphics.Blit(silhouetteTexture, silhouetteTexture, effectSilhouetteMaterial);

			// Detaches the temporary target before tempTextureW is released and destroyed below.
			currentCamera.targetTexture = default(RenderTexture);

			tempTextureB.Release();
			Destroy(tempTextureB);
			tempTextureB = null;

			tempTextureW.Release();
			Destroy(tempTextureW);
			tempTextureW = null;
		}

		/// <summary>
		/// The back animation always plays; the front animation uses the tutorial variant while
		/// Player.Instance.IsTutorial is set. The name text object is activated here, but in the
		/// tutorial its Text component stays disabled from Play.
		/// </summary>
		private void PlaySpine()
		{
			backAnimation.Play("spi_btl_qst_clr_back");

			if (Player.Instance.IsTutorial)
			{
				frontAnimation.Play("spi_btl_qst_clr_tutorial_foward");
			}
			else
			{
				frontAnimation.Play("spi_btl_qst_clr_foward");
			}

			backAnimation.Skeleton.enabled = true;
			frontAnimation.Skeleton.enabled = true;
			playerNameText.gameObject.SetActive(true);
		}

		/// <summary>
		/// Puts the model root 500 units below the world origin with no rotation, then loads the
		/// model asynchronously.
		/// </summary>
		private void CreateModel(string modelId, string motionId, Action<GameObject> onCompleteLoad)
		{
			var obj = new GameObject(modelId);
			obj.transform.position = Vector3.down * 500;
			obj.transform.rotation = Quaternion.identity;

			avatar = new Galvezo.Character.Avatar.Avatar();
			// The "motion_wait" key here is the name Play later cross-fades to.
			var source = new CharacterSource
			{
				BaseModel = modelId,
				Motions = new System.Collections.Generic.Dictionary<string, string>
				{
					{ "motion_wait", motionId },
				},
			};

			avatarModelLoader = new AvatarModelLoader(obj.transform, avatar, null);

			// Subscribed before LoadModel, so a completion raised during the call is still caught.
			avatarModelLoader.OnCompleted += () =>
			{
				SetOutlineValue(obj, false);
				onCompleteLoad(obj);
			};

			avatarModelLoader.LoadModel(source);
		}

		/// <summary>
		/// Sets updateWhenOffscreen on every SkinnedMeshRenderer under the target, including
		/// inactive ones, so their bounds keep updating wherever the camera is.
		/// </summary>
		private void SetOutlineValue(GameObject target, bool enabled)
		{
			var renderers = target.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			foreach (var r in renderers)
			{
				r.updateWhenOffscreen = true;
			}
		}
	}
}
