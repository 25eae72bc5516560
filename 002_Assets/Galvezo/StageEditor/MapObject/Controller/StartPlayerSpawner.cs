/*
 * Marks where the player appears at quest start and which way the player faces. Boxing returns a
 * type/parameter pair whose parameter holds the pointing circle's radius and transform plus the
 * spawn angle, and BoxingTransitions binds the listener to the fixed 'quest-start' event instead
 * of an id-prefixed name. The gizmo draws the circle and an arrow pointing in the facing
 * direction.
 */
namespace Galvezo.StageEditor.MapObject.Controller
{
    using System.Collections.Generic;
    using UnityEngine;
    using SolteRex.Action;
    using Galvezo.StageEditor.MapObject.Model;

    /// <summary>
    /// クエスト開始時のプレイヤー出現オブジェクト
    /// </summary>
    public class StartPlayerSpawner : TriggerRoleBase
    {
        /// <summary>
        /// プレイヤー出現位置のイベント名
        /// </summary>
        private const string appearPosition = "appear-position";

        /// <summary>
        /// クエスト開始イベント名
        /// </summary>
        private const string eventName = "quest-start";

        /// <summary>
        /// プレイヤー出現方向
        /// </summary>
        [SerializeField]
        private float playerSpawnAngle;

        /// <summary>
        /// プレイヤーの位置
        /// </summary>
        [SerializeField]
        private Pointing pointing = new Pointing();

        /// <summary>
        /// JSONに変換
        /// </summary>
        public override object Boxing()
        {
            // Unlike the other roles, this does not go through BaseData, so the dictionary holds
            // only 'type' and 'parameter'.
            var param = new Dictionary<string, object>();
            param["type"] = appearPosition;
            // Pointing.Boxing returns a dictionary, so the cast on the next line finds it and the
            // angle is added into that same parameter map.
            param["parameter"] = this.pointing.Boxing(transform);
            (param["parameter"] as Dictionary<string, object>)["playerSpawnAngle"] = this.playerSpawnAngle;

            return param;
        }

        /// <summary>
        /// Transitions部分にあたるJSONに変換
        /// </summary>
        public override List<object> BoxingTransitions()
        {
            return new List<object>
            {
                eventListener.Boxing(eventName)
            };
        }

        /// <summary>
        /// ギズモ表示
        /// </summary>
        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            // The circle sits at this object's position plus the pointing offset.
            this.pointing.OnDrawGizmos(this.transform.position, Color.magenta);

            // 視線方向をギズモで表示
            var rad = playerSpawnAngle * Mathf.Deg2Rad;
            // The angle turns clockwise from +Z on the XZ plane, with sin giving x and cos giving
            // z; for 90 degrees and a radius of 2, the arrow ends 2 units along +X from the
            // object.
            var p = transform.position + new Vector3(Mathf.Sin(rad), 0f, Mathf.Cos(rad)) * pointing.radius;
            GizmosUtility.DrawArrow(transform.position, p);
        }
    }
}
