// Stand-in for UnityEngine.CanvasRenderer: keeps the color the UI draws with; nothing is drawn.
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
		internal Color color = Color.white;

		public void SetColor(Color color)
		{
			this.color = color;
		}
	}
}
