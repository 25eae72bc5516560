// Stand-in for Spine.Unity.SkeletonDataAsset: the asset a SkeletonGraphic plays; with no skeleton file it gives one blank SkeletonData, made on first use and kept.
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : ScriptableObject
	{
		SkeletonData skeletonData;

		/// <summary>
		/// The quiet argument is ignored here; Spine's version uses it to silence load errors.
		/// </summary>
		internal SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null) skeletonData = new SkeletonData();
			return skeletonData;
		}
	}
}
