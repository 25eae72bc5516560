/*
 * Shadow enums and a drawer contract. The drawer is initialized with a model, updated with a
 * ground RaycastHit, retargeted through SetTargetModel and destroyed.
 */
namespace Galvezo.Environment
{
    public enum BlobShadowType
    {
        Simple,
        AOsphere
    }

    public interface IShadowDrawer
    {
        void Initialize(Galvezo.Character.Model.IModel model);
        void Update(UnityEngine.RaycastHit hitGround);
        void Destroy();
        void SetTargetModel(Galvezo.Character.Model.IModel model);
    }

    public enum ShadowQuality
    {
        High,
        Middle,
        Low
    }
}
