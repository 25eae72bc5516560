// Stand-in for Spine.Unity.BoneFollowerGraphic: the component that keeps a UI object on a bone of a SkeletonGraphic; holds its skeleton (no bones without skeleton files, so it moves nothing).
using UnityEngine;

namespace Spine.Unity
{
	public class BoneFollowerGraphic : MonoBehaviour
	{
		public SkeletonGraphic skeletonGraphic;
		public string boneName;

		public SkeletonGraphic SkeletonGraphic
		{
			get { return skeletonGraphic; }
			set { skeletonGraphic = value; }
		}
	}
}
