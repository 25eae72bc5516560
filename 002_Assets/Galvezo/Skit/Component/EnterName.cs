/*
 * Parameterless command inheriting all behaviour from AbstractCommand, with zero delay.
 */
namespace Galvezo.Skit.Component
{
    public class EnterName : AbstractCommand
    {
        public EnterName()
        {
        }
    }
}
