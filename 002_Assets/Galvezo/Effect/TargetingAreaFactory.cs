/*
 * Scene singleton that builds targeting markers. Each Generate call instantiates the square or
 * circle prefab, places it under the parent, applies the color material and then sizes it; sizing
 * must follow coloring because the size setters write to that material. Instance is set in Awake,
 * so the last factory to wake replaces any earlier one.
 */
using UnityEngine;

namespace Galvezo.Effect
{
    public class TargetingAreaFactory : MonoBehaviour
    {
        public static TargetingAreaFactory Instance
        {
            get;
            private set;
        }

        [SerializeField]
        private TargetingAreaSquare squarePrefab;
        [SerializeField]
        private TargetingAreaCircle circlePrefab;

        void Awake()
        {
            Instance = this;
        }
        private void SetTransform(Transform t, Transform parent, Vector2 offset)
        {
            t.SetParent(parent);
            // Euler(90, 270, 0) turns the projector's forward axis straight down in the parent's
            // frame, so the projection falls on the ground below.
            t.localRotation = Quaternion.Euler(new Vector3(90, 270, 0));
            // Places the marker two units above the parent's origin, with offset.x along the
            // parent's right and offset.y along its forward. E.g. offset (1,3) gives local
            // position (1,2,3).
            t.localPosition = Vector3.up * 2 + Vector3.right * offset.x + Vector3.forward * offset.y;
        }
        private TargetingArea GenerateArea(TargetingArea prefab, Transform parent, Vector2 offset, TargetingArea.ColorType colorType)
        {
            TargetingArea temp = Instantiate(prefab);
            SetTransform(temp.transform, parent, offset);
            temp.GetComponent<TargetingArea>().SetColorType(colorType);
            return temp;
        }
        public TargetingAreaSquare GenerateSquare(Transform parent, float length, float width, TargetingArea.ColorType colorType)
        {
            return GenerateSquare(parent, length, width, Vector2.zero, colorType);
        }
        public TargetingAreaSquare GenerateSquare(Transform parent, float length, float width, Vector2 offset, TargetingArea.ColorType colorType)
        {
            TargetingAreaSquare square = GenerateArea(squarePrefab, parent, offset, colorType) as TargetingAreaSquare;
            square.SetSize(length, width);
            return square;
        }

        public TargetingAreaCircle GenerateFan(Transform parent, float radius, float angle, TargetingArea.ColorType colorType)
        {
            return GenerateFan(parent, radius, angle, Vector2.zero, colorType);
        }
        public TargetingAreaCircle GenerateFan(Transform parent, float radius, float angle, Vector2 offset, TargetingArea.ColorType colorType)
        {
            TargetingAreaCircle circle = GenerateArea(circlePrefab, parent, offset, colorType) as TargetingAreaCircle;
            circle.SetSize(radius, angle);
            return circle;
        }

        public TargetingAreaCircle GenerateCircle(Transform parent, float radius, TargetingArea.ColorType colorType)
        {
            // Circles are built as fans with angle 180.
            return GenerateFan(parent, radius, 180f, Vector2.zero, colorType);
        }

        public TargetingAreaCircle GenerateCircle(Transform parent, float radius, Vector2 offset, TargetingArea.ColorType colorType)
        {
            return GenerateFan(parent, radius, 180f, offset, colorType);
        }
    }
}
