/*
 * Sizes and rotates a movie's RectTransform so the movie keeps its aspect ratio and fills as much
 * of the parent rect as it can, turning it a quarter turn for left or right screen states.
 */
using UnityEngine;

namespace Galvezo.Movie
{
	public class MovieFormChanger
	{
		/// <summary>
		/// 指定したRectTransformをムービーと同じ比率かつなるべく大きくなるようにスケーリングする
		/// </summary>
		/// <param name="rectTransform">サイズ調整する対象のRectTransform</param>
		/// <param name="movieAspectRait">ムービー比率</param>
		/// <param name="screenRotate">画面の回転状態</param>
		public void SetAspectScale(RectTransform rectTransform, float movieAspectRait, ScreenRotateState screenRotate)
		{
			//Viewport（親）の高さと横幅をサイズ基準に使用
			var currentHeight = rectTransform.parent.GetComponent<RectTransform>().rect.height;
			var currentWidth = rectTransform.parent.GetComponent<RectTransform>().rect.width;

			//現在のアプリケーション画面のアスペクト比を求める
			var currentWindowAspectRait = currentHeight / currentWidth;

			//Canvasの中心に表示
			rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
			rectTransform.anchorMax = new Vector2(0.5f, 0.5f);

			var setSize = (Vector3)rectTransform.sizeDelta;
			//ムービーの比率に合わせて横幅もしくは縦幅を求めてサイズを変更する
			//ここでは、ビデオをできる限り大きくしたいので、「現在のアプリケーション画面と同様の比率で動画サイズを求める」
			var eulerZ = rectTransform.rotation.eulerAngles.z;
			switch (screenRotate)
			{
				case ScreenRotateState.Partrait:
					eulerZ = 0;
					// For a 1080×1920 parent, the window ratio is 1920/1080 ≈ 1.78. A 1920×1080
					// movie has a ratio of 0.5625. Since 0.5625 ≤ 1.78, the width fills the parent
					// and the size becomes (1080, 607.5).
					setSize = movieAspectRait <= currentWindowAspectRait
						? new Vector2(currentWidth, currentWidth * movieAspectRait)
						: new Vector2(currentHeight / movieAspectRait, currentHeight);
					break;
				case ScreenRotateState.Left:
				case ScreenRotateState.Right:
					// When rotated, the movie's width lies along the parent's height, so the ratio
					// and sizes swap axes. With the same 1080×1920 parent the ratio is 0.5625, and
					// the movie gets size (1920, 1080), turned to 270 or 90 degrees.
					currentWindowAspectRait = currentWidth / currentHeight;
					eulerZ = screenRotate == ScreenRotateState.Left ? 270 : 90;
					setSize = movieAspectRait <= currentWindowAspectRait
						? new Vector2(currentHeight, currentHeight * movieAspectRait)
						: new Vector2(currentWidth / movieAspectRait, currentWidth);
					break;
			}

            // Size and rotation are animated over 0.1 seconds instead of being set at once.
            LeanTween.size(rectTransform, setSize, 0.1f);
            LeanTween.rotateZ(rectTransform.gameObject, eulerZ, 0.1f);
		}
	}
}
