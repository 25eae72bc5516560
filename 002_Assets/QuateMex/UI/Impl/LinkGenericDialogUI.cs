/*
 * A reusable modal dialog built from a prefab, with a title, message, up to two text inputs, a
 * notice line and up to three buttons. ShowModal creates it under the shared overlay canvas and
 * decides which parts appear. Pressing any button destroys the dialog and releases the overlay,
 * then passes the button and inputs to the callback given to ShowModal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuateMex.UI.Impl {
    public class LinkGenericDialogUI : MonoBehaviour {
        public delegate void LinkGenericDialogCallback(ButtonCode value, string input1, string input2);

        public enum ButtonCode {
            Yes,
            No,
            Other,
        }

        [SerializeField] private Text titleText;
        [SerializeField] private Text messageText;
        [SerializeField] private InputField[] inputs;
        [SerializeField] private Text[] inputPlaceholders;
        [SerializeField] private Text noticeText;
        [SerializeField] private Button yesButton;
        [SerializeField] private Button noButton;
        [SerializeField] private Button otherButton;

        private LinkGenericDialogCallback callback;

        /// <summary>
        /// A null argument blanks its text and, for inputs and buttons, hides the element. For
        /// inputs the string becomes placeholder text, not a preset value. For example, passing
        /// only yes gives a single-button dialog with no inputs.
        /// </summary>
        public static void ShowModal(LinkGenericDialogCallback callback, string title = null, string message = null, string input1 = null, string input2 = null, string notice = null, string yes = null, string no = null, string other = null) {
            GameObject prefab = Resources.Load<GameObject>("QuateMex/UI/LinkGenericDialogUI");
            // Show increments the overlay's reference count, so every dialog must call Hide
            // exactly once; Dismiss does this.
            var dialog = GameObject.Instantiate(prefab, LinkOverlayCanvas.Show().transform, false);
            var ui = dialog.GetComponent<LinkGenericDialogUI>();
            ui.titleText.text = title ?? string.Empty;
            ui.messageText.text = message ?? string.Empty;
            ui.inputs[0].gameObject.SetActive(input1 != null);
            ui.inputPlaceholders[0].text = input1 ?? string.Empty;
            ui.inputs[1].gameObject.SetActive(input2 != null);
            ui.inputPlaceholders[1].text = input2 ?? string.Empty;
            // The notice element always stays active; an empty string just leaves it showing
            // nothing.
            ui.noticeText.text = notice ?? string.Empty;
            ui.yesButton.GetComponentInChildren<Text>().text = yes ?? string.Empty;
            ui.yesButton.gameObject.SetActive(yes != null);
            ui.noButton.GetComponentInChildren<Text>().text = no ?? string.Empty;
            ui.noButton.gameObject.SetActive(no != null);
            ui.otherButton.GetComponentInChildren<Text>().text = other ?? string.Empty;
            ui.otherButton.gameObject.SetActive(other != null);
            ui.callback = callback;
        }

        /// <summary>
        /// Awake runs during Instantiate, before ShowModal assigns callback. The listeners read
        /// this.callback only when clicked, so they pick up the value assigned afterwards.
        /// </summary>
        private void Awake() {
            this.yesButton.onClick.AddListener(() => {
                this.Dismiss();
                // Only Yes passes the input text; No and Other pass null for both inputs. A hidden
                // input still contributes its text here.
                this.callback(ButtonCode.Yes, this.inputs[0].text, this.inputs[1].text);
            });
            this.noButton.onClick.AddListener(() => {
                this.Dismiss();
                this.callback(ButtonCode.No, null, null);
            });
            this.otherButton.onClick.AddListener(() => {
                this.Dismiss();
                this.callback(ButtonCode.Other, null, null);
            });
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the callback that follows still runs.
        /// If the overlay count drops to zero, the canvas goes inactive, and a dialog opened from
        /// the callback makes it active again through Show.
        /// </summary>
        private void Dismiss() {
            Destroy(this.gameObject);
            LinkOverlayCanvas.Hide();
        }
    }
}
