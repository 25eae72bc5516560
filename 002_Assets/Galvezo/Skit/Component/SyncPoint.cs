/*
 * Parameterless MergePoint command with zero delay and no behaviour of its own.
 */
namespace Galvezo.Skit.Component
{
    public class MergePoint : AbstractCommand
    {
        public MergePoint()
        {
        }
    }
}
