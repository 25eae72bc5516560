/*
 * Internal command contract with a single parameterless Execute.
 */
namespace Galvezo.Skit.Component
{
    internal interface ICommand
    {
        void Execute();
    }
}
