/*
 * Wraps one action-server TCP connection; creating a Session replaces and disposes the previous
 * static instance. The constructor hooks base-class events and a per-frame update, then starts the
 * connection. OnConnected only records the outcome, and UpdateNetworking reports it on a later
 * frame, either to onConnectionResult listeners or through an error dialog. Every received packet
 * resets an interval timer: its delay shows a waiting dialog over a darkened screen, and its
 * expiry closes that dialog and raises onExpiredCommunication. SetErrorIgnore can hold back all
 * error reporting until it is turned off.
 */
using System;
using System.Collections.Generic;
using SolteRex;
using SolteRex.Action;
using UnityEngine;
using UniRx;
using Galvezo.Utility;
using Galvezo.UI;
using Galvezo.UI.Dialog;

namespace Galvezo.Network.ActionServer {
  public sealed class Session : ActionServerSessionBase {
    public static event Action<Exception> onConnectionResult;
    public event Action onExpiredCommunication;

    private static Session instance;

    public static Session Instance {
      get {
        return instance;
      }
      private set {
        if (instance != null) {
          instance.Dispose();
        }
        instance = value;
      }
    }

    public bool TreatingDisconnectAsError { get; set; }

    /// <summary>
    /// IDs 0 and 1 are handled here; all other IDs go to the base dispatcher.
    /// </summary>
    private const int acceptedMessageID = 0;
    private const int heartBeatMessageID = 1;

    private List<Exception> connectionErrors = new List<Exception>();
    private IDisposable networkUpdater;
    private IDisposable onApplicationQuitDisposable;
    private bool tryingToConnect = true;
    private bool ignoreError = false;
    private bool isDisconnected = false;
    private bool handlingError = false;
    private bool success = false;
    private CommunicationIntervalTimer intervalTimer = new CommunicationIntervalTimer();
    private CommonForcedDialog delayedCommunicationDialog;

    public Session(string hostName, int port) {
      Instance = this;

      this.OnError += ReportError;
      this.OnDisconnected += CleanUp;
      this.OnRecvPacket += Dispatch;
      this.networkUpdater = Observable.EveryUpdate().Subscribe(UpdateNetworking);
      this.onApplicationQuitDisposable = Observable.OnceApplicationQuit().Subscribe(OnApplicationQuit);

      success = false;
      tryingToConnect = true;
      intervalTimer.OnDelayed += OnDelayedCommunication;
      intervalTimer.OnExpired += OnExpiredCommunication;

      BeginConnect(hostName, port, OnConnected);
    }

    /// <summary>
    /// The flag is cleared first so that CleanUp returns before showing the disconnect error
    /// dialog.
    /// </summary>
    public void Disconnect() {
      TreatingDisconnectAsError = false;
      CloseImmediate();
      CleanUp();
      if (instance == this) {
        Instance = null;
      }
    }

    private void UpdateNetworking(long count) {
      Update();

      // handlingError stays true until the dialog's callback runs, so errors that arrive in the
      // meantime wait in the list instead of opening a second dialog.
      if (connectionErrors.Count > 0 && !handlingError && !ignoreError) {
        handlingError = true;

        // During the first connection attempt with a listener, every error goes to the listener
        // and the list is emptied at once; without a listener the dialog path is used.
        if (tryingToConnect && onConnectionResult != null) {
          foreach (Exception error in connectionErrors) {
            onConnectionResult(error);
          }

          connectionErrors.Clear();
          handlingError = false;
        } else {
          SingletonMonoBehaviour<Controller>.Instance.ServerErrorDialogBuilder.ShowActionServerConnectionError(() => {
            handlingError = false;
            connectionErrors.Clear();
          });
        }

        tryingToConnect = false;
      } else if (tryingToConnect && success) {
        if (onConnectionResult != null) {
          onConnectionResult(null);
        }

        tryingToConnect = false;
      }
    }

    // 一定時間サーバーから何も届かない: 通信待ちダイアログ
    private void OnDelayedCommunication() {
      delayedCommunicationDialog = SingletonMonoBehaviour<Controller>.Instance.ShowForcedDialog(new MessageId("Msg_Common_4040"));
      // Paired with the Pop done on expiry, on the next packet, or in CleanUp.
      Darken.Instance.Push();
    }

    private void OnExpiredCommunication() {
      Darken.Instance.Pop();
      if (delayedCommunicationDialog != null) {
        delayedCommunicationDialog.CloseWindow();
        delayedCommunicationDialog = null;
      }

      if (onExpiredCommunication != null) {
        onExpiredCommunication();
      }
    }

    private void OnConnected(CTcpClientMgr client, Exception e) {
      if (e != null) {
        Debug.LogError(e);
        connectionErrors.Add(e);
        success = false;
        return;
      }

      success = true;
      // From here on, an unexpected disconnect opens the error dialog in CleanUp.
      TreatingDisconnectAsError = true;
      intervalTimer.Start();
    }

    private void ReportError(Exception e) {
      Debug.LogError(e);

      if (!handlingError && !ignoreError) {
        handlingError = true;

        SingletonMonoBehaviour<Controller>.Instance.ServerErrorDialogBuilder.ShowActionServerConnectionError(() => {
          handlingError = false;
        });
      }
    }

    private void CleanUp() {
      if (networkUpdater != null) {
        networkUpdater.Dispose();
        networkUpdater = null;
      }

      if (onApplicationQuitDisposable != null) {
        onApplicationQuitDisposable.Dispose();
        onApplicationQuitDisposable = null;
      }

      intervalTimer.OnDelayed -= OnDelayedCommunication;
      intervalTimer.OnExpired -= OnExpiredCommunication;
      intervalTimer.Dispose();

      if (delayedCommunicationDialog != null) {
        Darken.Instance.Pop();
        delayedCommunicationDialog.CloseWindow();
        delayedCommunicationDialog = null;
      }

      handlingError = false;
      connectionErrors.Clear();

      // Disconnect and application quit clear the flag, so only unexpected disconnects reach the
      // dialog below.
      if (!TreatingDisconnectAsError || ignoreError) {
        return;
      }

      SingletonMonoBehaviour<Controller>.Instance.ServerErrorDialogBuilder.ShowActionServerConnectionError(() => {
        handlingError = false;
      });
    }

    public new void Dispatch(int id, byte[] buf) {
      // Any packet, including a heartbeat, counts as traffic for the timer.
      intervalTimer.Reset();
      if (delayedCommunicationDialog != null) {
        Darken.Instance.Pop();
        delayedCommunicationDialog.CloseWindow();
        delayedCommunicationDialog = null;
      }

      switch (id) {
        case acceptedMessageID: {
          Debug.Log("Accept");
          break;
        }

        case heartBeatMessageID: {
          // The server's heartbeat is answered with an empty packet that has the same ID.
          SendHeartBeat();
          break;
        }

        default: {
          base.Dispatch(id, buf);
          break;
        }
      }
    }

    private void SendHeartBeat() {
      SendRaw(heartBeatMessageID, new byte[0]);
    }

    private void OnApplicationQuit(UniRx.Unit unit) {
      TreatingDisconnectAsError = false;
      CloseImmediate();
    }

    // 強化演出中などは切断をエラー扱いせず、終わってからまとめて通知する
    public void SetErrorIgnore(bool flag) {
      // Returning early on an unchanged flag keeps the timer handlers and CatchDisconnected from
      // being added or removed twice.
      if (flag == ignoreError) {
        return;
      }

      ignoreError = flag;

      if (ignoreError) {
        intervalTimer.OnDelayed -= OnDelayedCommunication;
        intervalTimer.OnExpired -= OnExpiredCommunication;
        this.OnDisconnected += CatchDisconnected;
      } else {
        intervalTimer.OnDelayed += OnDelayedCommunication;
        intervalTimer.OnExpired += OnExpiredCommunication;
        this.OnDisconnected -= CatchDisconnected;

        // Problems caught while errors were ignored are reported as one dialog, whose callback
        // clears them.
        if (isDisconnected || connectionErrors.Count != 0) {
          SingletonMonoBehaviour<Controller>.Instance.ServerErrorDialogBuilder.ShowActionServerConnectionError(() => {
            handlingError = false;
            connectionErrors.Clear();
            isDisconnected = false;
          });
        }
      }
    }

    private void CatchDisconnected() {
      isDisconnected = true;
    }
  }
}
