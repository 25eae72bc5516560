/*
 * Command holding only a label string in Value, with zero delay.
 */
namespace Galvezo.Skit.Component
{
    public class Label : AbstractCommand
    {
        public string Value { get; private set; }

        public Label(string label)
        {
            Value = label;
        }
    }
}
