/*
 * Parameterless command adding nothing to AbstractCommand; its delay is zero.
 */
namespace Galvezo.Skit.Component
{
    public class ClearLog : AbstractCommand
    {
        public ClearLog()
        {
        }
    }
}
