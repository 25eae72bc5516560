/*
 * Internal cell contract exposing a read-only int DataIndex.
 */
namespace Galvezo.UI.QuestSelect.Scroll
{
    internal interface IScrollViewCell
    {
        int DataIndex { get; }
    }
}
