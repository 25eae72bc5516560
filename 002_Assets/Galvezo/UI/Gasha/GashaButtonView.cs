/*
 * Rebuilds the list of gasha buttons: each SetUp call destroys the buttons made by the previous
 * call, then instantiates one prefab per data entry under contentParent and forwards every press
 * to the given callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo.UI.Gasha
{
	public class GashaButtonView : MonoBehaviour
	{
		[SerializeField] GashaButton gashaButtonPrefab = default;
		[SerializeField] Transform contentParent = default;

		List<GashaButton> generatedObjectList = new List<GashaButton>();

		public void SetUp(List<GashaButtonData> gashaButtonDataList, Action<GashaButtonData> onPressed)
		{
			// 再作成のクリア処理
			foreach (var generatedGashaButton in generatedObjectList)
			{
				Destroy(generatedGashaButton.gameObject);
			}
			generatedObjectList.Clear();

			// ガシャボタンのセットアップ
			foreach (var gashaButtonData in gashaButtonDataList)
			{
				var gashaButtonObject = Instantiate(gashaButtonPrefab);
				// Passing false keeps the prefab's local layout values instead of preserving its
				// world position under the new parent.
				gashaButtonObject.transform.SetParent(contentParent, false);
				gashaButtonObject.SetUp(gashaButtonData, data => onPressed(data));
				generatedObjectList.Add(gashaButtonObject);
			}
		}
	}
}
