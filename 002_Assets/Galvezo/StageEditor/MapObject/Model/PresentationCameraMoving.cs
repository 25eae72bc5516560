/*
 * Camera movement steps for a presentation, and a list that boxes those steps in order. Each step
 * writes its scale-free transform, stay time, duration and easing type; its listener field is not
 * part of its own Boxing output.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using SolteRex.Action;

    /// <summary>
    /// カメラの移動情報
    /// </summary>
    [System.Serializable]
    public class PresentationCameraMoving
    {
        /// <summary>
        /// 位置情報
        /// </summary>
        [SerializeField]
        public ObjectTransformWithoutScale transform;

        /// <summary>
        /// カメラを停止させておく時間
        /// </summary>
        [SerializeField]
        public float stayTime;

        /// <summary>
        /// 移動時間
        /// </summary>
        [SerializeField]
        public float duration;

        /// <summary>
        /// カメラの移動イージングタイプ
        /// </summary>
        [SerializeField]
        public PresentationCameraTweenType tweenType;

        /// <summary>
        /// トリガーするべきオブジェクト一覧
        /// </summary>
        [SerializeField]
        public EventListener listener = new EventListener();

        /// <summary>
        /// Jsonに変換
        /// </summary>
        public object Boxing()
        {
            // Uses the fixed Boxing, so the stored position is written as it stands rather than
            // offset by a parent.
            return new Dictionary<string, object>
            {
                { "transform", this.transform.Boxing() },
                { "stayTime", this.stayTime },
                { "duration", this.duration },
                { "tweenType", this.tweenType },
            };
        }
    }

    /// <summary>
    /// 終了時のイベント・リストのリスト
    /// </summary>
    [System.Serializable]
    public class PresentationCameraMovingList
    {
        /// <summary>
        /// 終了時のイベント・リストのリスト
        /// </summary>
        private List<PresentationCameraMoving> movingList = new List<PresentationCameraMoving>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PresentationCameraMovingList(List<PresentationCameraMoving> list)
        {
            // Copies the step references in order into the owned list, so later changes to the
            // caller's list do not affect it.
            var count = list.Count;
            for (var i = 0; i < count; i++)
            {
                var moving = list[i];
                this.movingList.Add(moving);
            }
        }

        /// <summary>
        /// オブジェクトをリスト形式で返す
        /// </summary>
        public object Boxing()
        {
            // One dictionary per step, in list order.
            return this.movingList.Select(x => x.Boxing()).ToList();
        }
    }
}
