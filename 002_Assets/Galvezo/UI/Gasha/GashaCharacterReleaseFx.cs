/*
 * Starts the release effect by passing onComplete straight to the SpineUIController's Play.
 */
using System;
using Galvezo.Utility;
using UnityEngine;

namespace Galvezo.UI.Gasha
{
	public class GashaCharacterReleaseFx : MonoBehaviour
	{
		[SerializeField] SpineUIController spineController = default;

		public void SetUp(Action onComplete)
		{
			spineController.Play(onComplete);
		}
	}
}
