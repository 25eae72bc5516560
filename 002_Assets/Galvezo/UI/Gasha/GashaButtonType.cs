/*
 * Unknown is 0 and the default; three named button kinds follow.
 */
namespace Galvezo.UI.Gasha
{
    public enum GashaButtonType
    {
        Unknown,
        DailyOnceOnly,
        UsualButtonFirst,
        UsualButtonSecond
    }
}
