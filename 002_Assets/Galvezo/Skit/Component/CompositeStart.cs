/*
 * Parameterless command with zero delay and only the base class behaviour.
 */
namespace Galvezo.Skit.Component
{
    public class CompositeStart : AbstractCommand
    {
        public CompositeStart()
        {
        }
    }
}
