// Stand-in for Spine.Unity.SkeletonGraphic: the UI component that plays a skeleton; each frame's Update advances its AnimationState by Time.deltaTime * timeScale and applies it (nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
	public class SkeletonGraphic : MaskableGraphic
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string startingAnimation;
		public bool startingLoop;
		public float timeScale = 1f;

		Skeleton skeleton;
		AnimationState state;

		public SkeletonDataAsset SkeletonDataAsset { get { return skeletonDataAsset; } }
		public Skeleton Skeleton { get { return skeleton; } }
		public SkeletonData SkeletonData { get { return skeleton == null ? null : skeleton.data; } }
		public AnimationState AnimationState { get { return state; } }
		public bool IsValid { get { return skeleton != null; } }

		protected override void Awake()
		{
			base.Awake();
			if (!IsValid) Initialize(false);
		}

		// Builds the skeleton and animation state from skeletonDataAsset (a blank SkeletonData when none is set)
		// and starts startingAnimation on track 0.
		public void Initialize(bool overwrite)
		{
			if (IsValid && !overwrite) return;
			var data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : new SkeletonData();
			state = new AnimationState(data);
			skeleton = new Skeleton(data);
			if (!string.IsNullOrEmpty(startingAnimation))
			{
				state.SetAnimation(0, startingAnimation, startingLoop);
				Update(0f);
			}
		}

		public void Clear()
		{
			skeleton = null;
		}

		public virtual void Update()
		{
			Update(Time.deltaTime);
		}

		public virtual void Update(float deltaTime)
		{
			if (!IsValid) return;
			deltaTime *= timeScale;
			state.Update(deltaTime);
			state.Apply(skeleton);
		}
	}
}
