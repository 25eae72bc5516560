/*
 * Parameterless command whose only change is that IsDelimiter returns true.
 */
namespace Galvezo.Skit.Component
{
    public class SyncMerge : AbstractCommand
    {
        public SyncMerge()
        {
        }

        public override bool IsDelimiter()
        {
            return true;
        }
    }
}
