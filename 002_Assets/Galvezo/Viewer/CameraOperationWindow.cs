/*
 * Drives a slide-in camera panel: Update mirrors the controller's rail position onto the slider
 * each frame, and the button handlers forward to the camera controller. ToggleDisplay relies on
 * the RectTransform cached in Awake.
 */
namespace Galvezo.Viewer
{
    using Galvezo.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class CameraOperationWindow : MonoBehaviour
    {
        [SerializeField]
        private ViewerCameraController cameraController;
        [SerializeField]
        private WindowCloser closer;
        [SerializeField]
        private Slider slider;

        private bool isOpen;
        private RectTransform rectTransform;

        private void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        private void Update()
        {
            slider.value = cameraController.RailRatio;
        }

        public void ToggleDisplay()
        {
            isOpen = !isOpen;
            // Opening shifts the panel 750 units left of its closed x of 0; y stays at 120 in both
            // states.
            rectTransform.anchoredPosition = new Vector2(isOpen? -750 : 0, 120);
            closer.ToggleEnable();
        }
        

        /// <summary>
        /// Reads the slider passed by the UI event, not the serialized field.
        /// </summary>
        public void ZoomInOutBySlider(Slider slider)
        {
            cameraController.MoveOnRail(slider.value);
        }

        public void ResetPosition()
        {
            cameraController.ResetPosition();
        }

        public void ReplaceCamera()
        {
            cameraController.ToggleCameraMode();
        }
    }
}
