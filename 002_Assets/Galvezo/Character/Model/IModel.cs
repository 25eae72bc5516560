/*
 * Contract for a character model centered on one base model GameObject, set from a prefab under a
 * parent and removed by DestroyBaseModel. Around it are scale, head, hair and animator access,
 * plus attachment parts whose renderers can be toggled per ModelPartsLocation separately from the
 * base renderers.
 */
namespace Galvezo.Character.Model
{
    public interface IModel
    {
        UnityEngine.GameObject BaseModel { get; }
        float BaseModelScale { get; set; }
        UnityEngine.Transform Head { get; }
        HairSwitcher Hair { get; }
        UnityEngine.Animator BaseModelAnimator { get; }
        void SetBaseModel(UnityEngine.GameObject prefab, UnityEngine.Transform parent);
        void DestroyBaseModel();
        void SetAttachmentParts(AttachmentParts[] parts);
        void SetRendererEnabled(bool isEnabled);
        void SetAttachmentRendererEnabled(bool isEnabled, SolteRex.Action.ModelPartsLocation location);
        UnityEngine.Renderer[] GetRenderers();
    }
}
