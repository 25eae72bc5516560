/*
 * Shows server connection errors, then routes the player on through events, one per server kind.
 * Each public method picks a message id and one of four events. Cache and API failures use a
 * single-button error dialog; action and lobby failures use a yes/no dialog whose answer reaches
 * the event as a bool. After the dialog is dismissed, any event handler runs when the screen
 * fade-out ends, and the optional onCompleted is called right after the fade is requested. A
 * static flag allows only one such dialog at a time across all instances.
 */
using System;
using SolteRex;

namespace Galvezo.UI.Dialog
{

    public class ServerErrorDialogBuilder
    {
        static readonly MessageId ConnectErrorMessage = new MessageId("Msg_Common_4110");
        static readonly MessageId ConnectErrorReturnTitleMessage = new MessageId("Msg_Common_4120");
        static readonly MessageId ConnectErrorReturnLobbyMessage = new MessageId("Msg_Common_4130");
        /// <summary>
        /// Same message id as ConnectErrorReturnTitleMessage, so cache and API timeouts show the
        /// same text as connection failures.
        /// </summary>
        static readonly MessageId TimeoutErrorReturnTitleMessage = new MessageId("Msg_Common_4120");
        static readonly MessageId MaintenanceReturnTitleMessage = new MessageId("Msg_Common_4190");
        static readonly MessageId DisabledUserReturnTitleMessage = new MessageId("Msg_Common_4200");
        static readonly MessageId MasterVersionDifferentMessage = new MessageId("Msg_Common_4210");

        Controller controller;

        /// <summary>
        /// Static, so it is shared by every builder.
        /// </summary>
        static bool showingConnectionError = false;

        public ServerErrorDialogBuilder(Controller controller)
        {
            this.controller = controller;
        }

        public event Action OnFailedToConnectCacheServer;
        public event Action OnFailedToConnectApiServer;
        public event Action<bool> OnFailedToConnectActionServer;
        public event Action<bool> OnFailedToConnectLobbyServer;

        public void ShowMasterVersionDifferentError()
        {
            // A master data version mismatch is routed to the API server event.
            ShowServerConnectionError(MasterVersionDifferentMessage, OnFailedToConnectApiServer);
        }

        public void ShowCacheConnectionError()
        {
            ShowServerConnectionError(ConnectErrorReturnTitleMessage, OnFailedToConnectCacheServer);
        }

        public void ShowCacheTimeoutError()
        {
            ShowServerConnectionError(TimeoutErrorReturnTitleMessage, OnFailedToConnectCacheServer);
        }

        public void ShowApiConnectionError()
        {
            ShowServerConnectionError(ConnectErrorReturnTitleMessage, OnFailedToConnectApiServer);
        }

        public void ShowApiTimeoutError()
        {
            ShowServerConnectionError(TimeoutErrorReturnTitleMessage, OnFailedToConnectApiServer);
        }

        public void ShowApiMaintananceError()
        {
            ShowServerConnectionError(MaintenanceReturnTitleMessage, OnFailedToConnectApiServer);
        }

        public void ShowApiDisabledUserError()
        {
            ShowServerConnectionError(DisabledUserReturnTitleMessage, OnFailedToConnectApiServer);
        }

        public void ShowActionServerConnectionError(Action onCompleted)
        {
            ShowServerConnectionError(ConnectErrorReturnLobbyMessage, OnFailedToConnectActionServer, onCompleted);
        }

        public void ShowLobbyServerConnectionError(Action onCompleted)
        {
            ShowServerConnectionError(ConnectErrorMessage, OnFailedToConnectLobbyServer, onCompleted);
        }


        void ShowServerConnectionError(MessageId message, Action onFailedToConnectServer)
        {
            // The event field passed in is its delegate at this moment, so handlers subscribed
            // later are not called for this dialog.
            ShowServerConnectionError(message, onFailedToConnectServer, null);
        }

        void ShowServerConnectionError(MessageId message, Action onFailedToConnectServer, Action onCompleted)
        {
            // While a dialog is up, new requests are dropped entirely, including their onCompleted
            // callbacks.
            if (showingConnectionError) return;

            showingConnectionError = true;
            controller.ShowTextErrorDialog(message, () =>
            {
                // Cleared first, so a handler triggered below can show a new error.
                showingConnectionError = false;

                // With no subscriber there is no fade, but onCompleted still runs.
                if (onFailedToConnectServer != null)
                {
                    Fader.Instance.FadeOut(onFailedToConnectServer);
                }
                onCompleted?.Invoke();
            });
        }

        void ShowServerConnectionError(MessageId message, Action<bool> onFailedToConnectServer, Action onCompleted)
        {
            if (showingConnectionError) return;

            showingConnectionError = true;
            // The yes/no answer b is passed to the event handler once the fade ends.
            controller.ShowYesNoErrorDialog(message, new MessageId("Msg_Common_1060"), new MessageId("Msg_Common_1110"), (bool b) =>
            {
                showingConnectionError = false;

                if (onFailedToConnectServer != null)
                {
                    Fader.Instance.FadeOut(() => { onFailedToConnectServer(b); });
                }
                onCompleted?.Invoke();
            });
        }
    }

}
