// Stand-in for UnityEngine.Canvas, RenderMode and AdditionalCanvasShaderChannels: the canvas settings kept as plain state.
using System;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2,
	}

	[Flags]
	public enum AdditionalCanvasShaderChannels
	{
		None = 0,
		TexCoord1 = 1,
		TexCoord2 = 2,
		TexCoord3 = 4,
		Normal = 8,
		Tangent = 16,
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }

		public bool pixelPerfect { get; set; }

		public int sortingOrder { get; set; }

		public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

		public float scaleFactor { get; set; } = 1f;
	}
}
