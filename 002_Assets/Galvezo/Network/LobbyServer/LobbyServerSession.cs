/*
 * Holds the single live lobby server connection and turns connect failures, disconnects and long
 * silences into events and error dialogs. Connect outcomes are only recorded by the BeginConnect
 * callback, then reported on a later frame by UpdateNetworking, through onConnectionResult while
 * the first connect is pending or as a dialog otherwise. Every received packet resets the interval
 * timer, whose delay and expiry events open and close a blocking wait dialog. SetErrorIgnore can
 * mute dialogs and timer events and replays a pending error when lifted.
 */
using System;
using System.Collections.Generic;
using SolteRex;
using SolteRex.Lobby;
using UnityEngine;
using UniRx;
using Galvezo.Network.CacheServer;
using Galvezo.Utility;
using Galvezo.UI;
using Galvezo.UI.Dialog;

namespace Galvezo.Network.LobbyServer {
  public sealed class Session : LobbyServerSessionBase {
    public static event Action<Exception> onConnectionResult;
    public event Action onDelayedCommunication;
    public event Action onExpiredCommunication;

    private static Session instance;

    public static Session Instance {
      get {
        return instance;
      }
      // Assigning a new session disposes the previous one first, so only the latest session stays
      // live.
      private set {
        if (instance != null) {
          instance.Dispose();
        }
        instance = value;
      }
    }

    /// <summary>
    /// Set true on a successful connect and false before deliberate closes; while true and errors
    /// are not ignored, CleanUp shows the error dialog.
    /// </summary>
    public bool TreatingDisconnectAsError { get; set; }

    private const int acceptedMessageID = 0;
    private const int heartBeatMessageID = 1;

    private List<Exception> connectionErrors = new List<Exception>();
    private IDisposable networkUpdater;
    private IDisposable onApplicationQuitDisposable;
    /// <summary>
    /// Stays true until the first connect outcome has been reported, so onConnectionResult fires
    /// for that attempt only.
    /// </summary>
    private bool tryingToConnect = true;
    private bool ignoreError = false;
    private bool isDisconnected = false;
    private bool handlingError = false;
    private bool success = false;
    private CommunicationIntervalTimer intervalTimer = new CommunicationIntervalTimer();
    private CommonForcedDialog delayedCommunicationDialog;

    public Session(string hostName, int port) {
      Instance = this;

      if (networkUpdater != null) {
        networkUpdater.Dispose();
      }

      if (onApplicationQuitDisposable != null) {
        onApplicationQuitDisposable.Dispose();
      }

      this.OnError += ReportError;
      this.OnDisconnected += CleanUp;
      this.OnRecvPacket += Dispatch;
      this.networkUpdater = Observable.EveryUpdate().Subscribe(UpdateNetworking);
      Observable.OnceApplicationQuit().Subscribe(OnApplicationQuit);

      success = false;
      tryingToConnect = true;
      intervalTimer.OnDelayed += OnDelayedCommunication;
      intervalTimer.OnExpired += OnExpiredCommunication;

      BeginConnect(hostName, port, OnConnected);
    }

    public void Disconnect() {
      TreatingDisconnectAsError = false;
      // Clearing TreatingDisconnectAsError first keeps CleanUp from showing the error dialog for
      // this deliberate close.
      CloseImmediate();
      CleanUp();
      Instance = null;
    }
    
    private void UpdateNetworking(long count) {
      Update();

      // handlingError blocks a second dialog while one is open; the queued errors stay until its
      // close callback clears them.
      if (connectionErrors.Count > 0 && !handlingError && !ignoreError) {
        handlingError = true;

        // During the first connect with a listener present, each queued error goes to the listener
        // and no dialog is shown, e.g. two failures give two calls.
        if (tryingToConnect && onConnectionResult != null) {
          foreach (Exception error in connectionErrors) {
            onConnectionResult(error);
          }

          connectionErrors.Clear();
          handlingError = false;
        } else {
          SingletonMonoBehaviour<Controller>.Instance.ServerErrorDialogBuilder.ShowLobbyServerConnectionError(() => {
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

    private void OnDelayedCommunication() {
      // The forced dialog and the Darken push are undone together, by the next packet in Dispatch
      // or by expiry.
      delayedCommunicationDialog = SingletonMonoBehaviour<Controller>.Instance.ShowForcedDialog(new MessageId("Msg_Common_4040"));
      Darken.Instance.Push();

      if (onDelayedCommunication != null) {
        onDelayedCommunication();
      }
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
      // A failed connect leaves TreatingDisconnectAsError unset and the timer stopped; silence
      // tracking starts only after success.
      if (e != null) {
        Debug.LogError(e);
        connectionErrors.Add(e);
        success = false;
        return;
      }

      success = true;
      TreatingDisconnectAsError = true;
      intervalTimer.Start();
    }

    private void ReportError(Exception e) {
      Debug.LogError(e);

      if (!handlingError && !ignoreError) {
        handlingError = true;

        SingletonMonoBehaviour<Controller>.Instance.ServerErrorDialogBuilder.ShowLobbyServerConnectionError(() => {
          handlingError = false;
        });
      }
    }

    /// <summary>
    /// Runs on OnDisconnected and from Disconnect: stops the frame pump and timer and drops queued
    /// errors before deciding on a dialog.
    /// </summary>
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

      handlingError = false;
      connectionErrors.Clear();

      // Deliberate closes and muted periods end here without a dialog; a muted disconnect is
      // recorded by CatchDisconnected instead.
      if (!TreatingDisconnectAsError || ignoreError) {
        return;
      }

      SingletonMonoBehaviour<Controller>.Instance.ServerErrorDialogBuilder.ShowLobbyServerConnectionError(() => {
        handlingError = false;
      });
    }

    /// <summary>
    /// Hides the base Dispatch so any packet first counts as activity; IDs 0 and 1 are handled
    /// here, others go to the base.
    /// </summary>
    public new void Dispatch(int id, byte[] buf) {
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
          Debug.Log("Receive heart beat");
          // The heartbeat is answered with an empty packet of the same ID.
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

    public void SetErrorIgnore(bool flag) {
      // Repeating the current setting returns early, so handlers are never added or removed twice.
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
        
        // Errors or a disconnect that happened while muted are shown in one dialog after the mute
        // is lifted, and its callback clears them.
        if (isDisconnected || connectionErrors.Count != 0) {
        SingletonMonoBehaviour<Controller>.Instance.ServerErrorDialogBuilder.ShowLobbyServerConnectionError(() => {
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
