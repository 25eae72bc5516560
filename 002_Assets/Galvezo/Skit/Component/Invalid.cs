/*
 * Parameterless command with no members of its own; its delay stays zero.
 */
namespace Galvezo.Skit.Component
{
    public class Invalid : AbstractCommand
    {
        public Invalid()
        {
        }
    }
}
