/*
 * Inspector-edited data pairing string keys with `Window` prefabs, plus entries giving a key,
 * layer and creation type for windows listed to be instantiated.
 */
namespace Galvezo.UI
{
	using System.Collections.Generic;
	using UnityEngine;

	public class PrefabHolder : MonoBehaviour
	{
		[SerializeField]
		public List<PrefabData> prefabs = new List<PrefabData>();

		[SerializeField]
		public List<AwakeInstantiate> awakeInstantiate = new List<AwakeInstantiate>();

		[System.Serializable]
		public struct PrefabData
		{
			public string key;
			public Window prefab;
		}

		[System.Serializable]
		public struct AwakeInstantiate
		{
			public string key;
			public Layer layer;
			public CreateType createType;
		}
	}
}
