// Stand-in for UniRx.Unit: the value-less notification payload.
namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default = new Unit();
	}
}
