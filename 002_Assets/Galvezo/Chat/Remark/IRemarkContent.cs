/*
 * Internal contract for a remark entry exposing its float Height, a Button and Destroy.
 */
namespace Galvezo.Chat.Remark
{
    internal interface IRemarkContent
    {
        float Height { get; }
        Galvezo.UI.Button Button { get; }
        void Destroy();
    }
}
