/*
 * Player controller that builds on AbstractController. It reports every position change, raised by
 * half the player height, and raises onRemove when destroyed. Initialize places and rotates the
 * player and links the Mover's velocity changes to a caller's callback.
 */
using System;
using UniRx;
using UnityEngine;

using Galvezo.Scene.Action.Indication;

namespace Galvezo
{
    namespace Character
    {
        namespace Avatar
        {
            public class Controller : AbstractController, IIndicatedPlayer
            {
                IDisposable onUpdatePositionDisposable;

                /// <summary>
                /// Empty default handlers let the events be invoked without a null check.
                /// </summary>
                public event System.Action<Vector3> onUpdatePosition = pos => { };

                public event System.Action onRemove = () => { };

                protected override void Awake()
                {
                    base.Awake();

                    // Watches transform.position each frame and calls OnUpdatePosition when it
                    // changes. AddTo also ends the subscription with this component.
                    onUpdatePositionDisposable = transform.ObserveEveryValueChanged(x => x.position).Subscribe(OnUpdatePosition).AddTo(this);
                }

                protected override void OnDestroy()
                {
                    base.OnDestroy();

                    // Raised after the base has disposed the avatar.
                    onRemove();

                    onUpdatePositionDisposable.Dispose();
                }

                void OnUpdatePosition(Vector3 pos)
                {
                    // カメラがプレイヤーの中心から映すため高さの半分を足す
                    Vector3 newPos = pos;
                    // For example, with playerHeight 1.5 the reported y is 0.75 higher than the
                    // transform's.
                    newPos.y += playerHeight / 2;

                    onUpdatePosition(newPos);
                }

                public void Initialize(Vector3 position, float angle, System.Action<Vector3> onChangeVelocity)
                {
                    transform.localPosition = position;

                    // Rotates only around the vertical axis.
                    transform.localEulerAngles = Vector3.up * angle;

                    // Gives the Mover the same heading as the transform.
                    Mover.Reangle(angle);

                    Mover.onChangeRunningVelocity += onChangeVelocity;

                    // Passes the current velocity at once, so the caller starts with a value
                    // before any change happens.
                    onChangeVelocity(Mover.Velocity);
                }

                /// <summary>
                /// 回転速度を変更
                /// </summary>
                /// <param name="speed"></param>
                public void SetTurnSpeed(float speed)
                {
                    Mover.TurnSpeed = speed;
                }
            }
        }
    }
}
