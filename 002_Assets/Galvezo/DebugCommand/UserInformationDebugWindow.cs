/*
 * When instantiated, fills three input fields with the current player's name, ID and account code.
 * It then destroys itself when its "CloseButton" child is clicked. The values are read once in
 * Awake and do not follow later changes.
 */
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Galvezo.DebugCommand
{
    internal class UserInformationDebugWindow : MonoBehaviour
    {
        [SerializeField]
        private InputField userName;
        [SerializeField]
        private InputField userId;
        [SerializeField]
        private InputField accountId;


        private void Awake()
        {
            var player=Models.Player.Player.Instance;
            userName.text = player.PlayerName.Value;
            userId.text = player.PlayerID.ToString();
            accountId.text = player.AccountCode;
            // The window needs a direct child named "CloseButton" that carries a Button component.
            transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                Destroy(gameObject);
            });
        }
    }
}
