/*
 * Single-method contract taking a bool to enable or disable rendering.
 */
namespace Galvezo.Scene
{
    public interface IOverheadComponent
    {
        void SetEnabledForRendering(bool enabled);
    }
}
