/*
 * Single-method contract whose Cancel takes no arguments and returns nothing.
 */
namespace Galvezo.Battle.Enchant
{
    public interface IEnchantService
    {
        void Cancel();
    }
}
