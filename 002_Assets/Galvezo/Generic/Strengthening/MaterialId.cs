/*
 * Fixed item IDs for the small, medium and large character strengthening materials.
 */
namespace Galvezo.Generic.Strengthening
{
    public static class MaterialId
    {
        public static readonly string SmallMaterialId  = "CharaStrMat_Small";
        public static readonly string MediumMaterialId = "CharaStrMat_Medium";
        public static readonly string LargeMaterialId  = "CharaStrMat_Large";
    }
}
