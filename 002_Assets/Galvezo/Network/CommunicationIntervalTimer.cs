/*
 * Measures silence since the last Reset, advancing every frame once Start subscribes it. Ten
 * seconds without Reset raise OnDelayed once, and 120 seconds raise OnExpired once.
 */
using System;
using UnityEngine;
using UniRx;

namespace Galvezo.Network{
  internal class CommunicationIntervalTimer : IDisposable {
    private IDisposable disposable;
    private float intervalTime = 0f;
    private State state; 

    public CommunicationIntervalTimer() {

    }

    public event Action OnDelayed;
    public event Action OnExpired;

    private enum State {
      Normal,
      Delaying,
      Expired
    }

    public void Dispose() {
      if (disposable != null) {
        disposable.Dispose();
        disposable = null;
      }
    }

    private void Update(long count) {
      // Time keeps counting from the last Reset, not from the state change, so expiry comes 110
      // seconds after OnDelayed.
      intervalTime += Time.deltaTime;

      switch (state) {
        case State.Normal: {
          if (intervalTime >= 10.0f) {
            state = State.Delaying;

            if (OnDelayed != null) {
              OnDelayed();
            }
          }

          break;
        }
        case State.Delaying: {
          if (intervalTime >= 120.0f) {
            state = State.Expired;
            
            if (OnExpired != null) {
              OnExpired();
            }
          }

          break;
        }
        default:
          break;
      }
    }

    public void Start() {
      disposable = Observable.EveryUpdate().Subscribe(Update);
    }

    /// <summary>
    /// Expired is final: Reset zeroes the time but keeps that state, so neither event fires again.
    /// </summary>
    public void Reset() {
      intervalTime = 0f;
      if (state != State.Expired) {
        state = State.Normal;
      }
    }
  }
}
