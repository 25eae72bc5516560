// Stand-in for the UniRx.Diagnostics namespace: two game files import it and use nothing from it, so it only has to exist.
namespace UniRx.Diagnostics
{
	internal static class LogEntryExtensions
	{
	}
}
