/*
 * Moves a character to the ground point under the held left mouse button using a LeanTween move,
 * and drives its Animator from how far it actually moved. Start wraps the assigned controller in
 * an AnimatorOverrideController so the "IdleClip" and "RunClip" slots play the assigned clips.
 * Each Update first records the displacement since the previous frame into moving. UpdateAnimation
 * and UpdateAngle both read that value, and CorrectHeight then snaps the height to the ground. The
 * "Run" bool is set when a tween starts and cleared from the tween's update callback near its end.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Galvezo
{
    namespace MapEditor
    {
        /// <summary>
        /// マップエディタのキャラクター
        /// </summary>
        public class PlayerController : MonoBehaviour
        {
            /// <summary>
            /// アニメーター
            /// </summary>
            [SerializeField]
            public RuntimeAnimatorController animatorController;

            /// <summary>
            /// 待機アニメーション
            /// </summary>
            [SerializeField]
            public AnimationClip idleClip;

            /// <summary>
            /// 移動アニメーション
            /// </summary>
            [SerializeField]
            public AnimationClip runClip;

            /// <summary>
            /// 移動速度
            /// </summary>
            [SerializeField]
            public float moveVelocity = 1.75f;

            /// <summary>
            /// アニメーションオーバーライドコントローラ
            /// </summary>
            AnimatorOverrideController overrideController;

            /// <summary>
            /// アニメータ
            /// </summary>
            Animator anim;

            /// <summary>
            /// 移動量
            /// </summary>
            Vector3 moving;

            /// <summary>
            /// 最終位置
            /// </summary>
            Vector3 lastPosition;

            void Start()
            {
                // The override controller wraps animatorController. Its clip slots can then be
                // swapped without editing the shared controller asset.
                overrideController = new AnimatorOverrideController();
                overrideController.runtimeAnimatorController = animatorController;

                // GetComponentInChildren also searches this object itself. If no Animator is
                // found, the next line throws.
                anim = GetComponentInChildren<Animator>();
                anim.runtimeAnimatorController = overrideController;

                // The keys are the names of the clips in the base controller, and the assigned
                // clips replace them wherever they are used.
                overrideController["IdleClip"] = idleClip;
                overrideController["RunClip"] = runClip;

                // This seeds lastPosition so the first frame's displacement is zero rather than
                // the whole starting position.
                lastPosition = transform.position;
            }

            void Update()
            {
                // 移動量の取得
                moving = transform.position - lastPosition;
                // moving covers everything that changed the position since the last Update,
                // including the tween step and the previous frame's height correction.
                lastPosition = transform.position;

                // クリックして移動する
                ClickToMove();

                // アニメーションの更新
                UpdateAnimation();

                // 移動方向へ向ける
                UpdateAngle();

                // キャラクターが地面より下にいかないように補正する
                CorrectHeight();
            }

            /// <summary>
            /// クリックして目的地点へ移動する
            /// </summary>
            private void ClickToMove()
            {
                // GetMouseButton is true on every frame the button is held. Dragging therefore
                // picks a new target and restarts the tween every frame.
                if (Input.GetMouseButton(0))
                {
                    Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
                    // Only colliders on the GroundCollision layer, within 1000 units of the
                    // camera, can become a destination.
                    int  mask = LayerMask.GetMask("GroundCollision");

                    RaycastHit hit;

                    var eventSystem = EventSystem.current;
                    // A press over a UI element is ignored. Without an EventSystem, clicks are
                    // never filtered this way.
                    if (eventSystem != null && eventSystem.IsPointerOverGameObject()) return;

                    // 地面との衝突判定(Layer=GroundCollision）がある座標をクリックしたら移動する
                    if (Physics.Raycast(ray, out hit, 1000f, mask))
                    {
                        Vector3 target = hit.point;

                        // The duration is the straight-line distance divided by the speed,
                        // vertical difference included. For example, a target 3.5 units away at
                        // 1.75 takes 2 seconds.
                        float time = (target - transform.position).magnitude / moveVelocity;

                        // This stops any running tween on this object, so the new click replaces
                        // the old path instead of stacking with it.
                        LeanTween.cancel(this.gameObject);
                        LeanTween.move(this.gameObject, target, time)
                                .setEase(LeanTweenType.easeOutExpo)
                                .setOnUpdate((float value) =>
                                    {
                                        // Once the value passed to this callback exceeds 0.9, the
                                        // tween is cancelled early and the character returns to
                                        // idle.
                                        if (value > 0.9f)
                                        {
                                            LeanTween.cancel(this.gameObject);
                                            
                                            // The speed is reset here because UpdateAnimation
                                            // keeps scaling it by movement, and it stops updating
                                            // once movement stops.
                                            anim.speed = 1f;
                                            anim.SetBool("Run", false);
                                        }
                                    }
                                );

                        // Run is switched on after the tween is scheduled. The tween's callback is
                        // what switches it off.
                        anim.SetBool("Run", true);
                    }
                }
            }
            
            /// <summary>
            /// 移動方向へ向ける
            /// </summary>
            private void UpdateAngle()
            {
                // Below a movement of 0.01 units per frame, the current facing is kept. This also
                // avoids LookRotation on a zero vector.
                if (moving.sqrMagnitude < 0.0001f) return;
                
                // Only the yaw is kept, so climbing or descending does not tilt the character.
                float angle = Quaternion.LookRotation(moving).eulerAngles.y;
                // The turn closes a fraction of 10 × deltaTime of the remaining angle. At 60 fps
                // that is about 0.17 of the gap per frame.
                transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(0.0f, angle, 0.0f), 10.0f * Time.deltaTime);
            }

            /// <summary>
            /// アニメーションを更新する
            /// </summary>
            private void UpdateAnimation()
            {
                // On still frames anim.speed keeps its last value until the tween callback resets
                // it.
                if (moving.sqrMagnitude < 0.0001f) return;

                // Playback speed is proportional to the distance moved this frame. For example,
                // 0.03 units gives 0.195, so the result also depends on the frame rate.
                anim.speed = moving.magnitude * 6.5f;
            }

            /// <summary>
            /// キャラクターが地面より下にいかないように補正する
            /// 
            /// ※モデルの原点が身体の中心にあり、絶対座標固定で描画するため行っています
            /// </summary>
            private void CorrectHeight()
            {
                // The ray runs from 100 units above the character down to its own height. It only
                // hits ground at or above the character, so ground further below leaves the height
                // unchanged.
                Vector3 search = transform.position + Vector3.up * 100f;
                int mask = LayerMask.GetMask("GroundCollision");
                RaycastHit hit;

                if (Physics.Raycast(search, -Vector3.up, out hit, 100f, mask))
                {
                    var newPos = transform.position;
                    // Only y is snapped to the hit point; x and z stay where the tween put them.
                    newPos.y = hit.point.y;
                    transform.position = newPos;
                }
            }
        }
    }
}
