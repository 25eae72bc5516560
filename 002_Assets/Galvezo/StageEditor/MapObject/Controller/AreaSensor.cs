/*
 * A trigger role that describes a detection region, either a sphere or a box. It adds an entering
 * or exiting condition, a target mask, a required count and an optional spawner. Boxing writes the
 * enums as ints, clamps the count to 1–255, stores the spawner's id or null, and saves only the
 * domain that matches the type, relative to this transform. BoxingTransitions removes this sensor
 * from the shared trigger list first. If other triggers remain, it emits one "/detection" event;
 * otherwise it falls back to the base version. OnDrawGizmos adds a magenta outline of the active
 * domain.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galvezo.StageEditor.MapObject.Model;

namespace Galvezo
{
    namespace StageEditor
    {
        namespace MapObject
        {
            namespace Controller
            {
                /// <summary>
                /// 領域の中にプレイヤーか敵キャラが入るか、完全に出た時にイベントを伝えるクラス
                /// </summary>
                public class AreaSensor : TriggerRoleBase
                {
                    /// <summary>
                    /// セッションのイベント
                    /// </summary>
                    private const string eventName = "/detection";

                    /// <summary>
                    /// 検出の条件
                    /// </summary>
                    public enum DetectCondition
                    {
                        /// <summary>領域の何かに指定したキャラの一部が入った時:Any</summary>
                        Entering,
                        /// <summary>領域の指定したキャラの一部が完全に出た時:All</summary>
                        Exiting
                    }

                    /// <summary>
                    /// 領域のタイプ
                    /// </summary>
                    public enum DomainType
                    {
                        /// <summary>球領域</summary>
                        Circle,
                        /// <summary>直方体領域</summary>
                        Rectangle
                    }

                    #region Serialized Data
                    [SerializeField]
                    private DomainType type;

                    [SerializeField]
                    private DetectCondition condition;

    // MapEditor用

                    /// <summary>
                    /// 条件を何回満たせばイベントを発行するか
                    /// </summary>
                    [SerializeField]
                    private int number;

                    /// <summary>
                    /// 沸,敵出現源
                    /// </summary>
                    [SerializeField]
                    private Spawner targetSpawner;

    // コード生成用

                    /// <summary>
                    /// 検査するマスク
                    /// </summary>
                    [SerializeField]
                    private int targetsMask = 2;

                    /// <summary>
                    /// 球領域
                    /// </summary>
                    [SerializeField]
                    private CircularDomain circle = new CircularDomain();

                    /// <summary>
                    /// 直方体領域
                    /// </summary>
                    [SerializeField]
                    private RectangularDomain rectangle = new RectangularDomain();
                    #endregion

                    /// <summary>
                    /// マップ保存データ化
                    /// </summary>
                    /// <returns>保存データ</returns>
                    public override object Boxing()
                    {
                        // パラメータ
                        var parameter = new Dictionary<string, object>();

                        // The enums are saved as their int values, so reordering their members
                        // changes what saved data means.
                        parameter["type"] = (int)type;
                        parameter["condition"] = (int)condition;
                        parameter["targetsMask"] = targetsMask;

                        // The count is clamped, so 0 is saved as 1 and 300 as 255.
                        parameter["number"] = Mathf.Clamp(number, 1, 255);
                        // With no spawner assigned, an explicit null is saved under "spawner".
                        parameter["spawner"] = targetSpawner == null ? null : targetSpawner.GetId();

                        // The inactive domain stays in the serialized fields but is not saved.
                        switch (type)
                        {
                            case DomainType.Circle:
                                parameter["domain"] = circle.Boxing(transform);
                                break;
                            case DomainType.Rectangle:
                                parameter["domain"] = rectangle.Boxing(transform);
                                break;
                        }

                        // 格納
                        var dict = BaseData(GetId(), SolteRex.Action.MapRoleType.MapControllerAreaSensor);
                        dict["parameter"] = parameter;
                        return dict;
                    }

                    /// <summary>
                    /// トランジションの保存データ化
                    /// </summary>
                    /// <returns>保存データ</returns>
                    public override List<object> BoxingTransitions()
                    {
                        // トリガーリストからもう一度自分の参照を削除
                        if(eventListener.triggerList.Contains(this))
                        {
                            // Every reference to this sensor is removed from eventListener's own
                            // list, not from a copy. The change persists beyond this call.
                            eventListener.triggerList.RemoveAll((role) => role == this);
                        }

                        // Any other trigger left in the list produces a single detection event.
                        if(eventListener.triggerList.Any())
                        {
                            return new List<object>(){ eventListener.Boxing(GetId() + AreaSensor.eventName) };
                        }

                        return base.BoxingTransitions();
                    }

                    // ゲームビュー上に表示
                    protected override void OnDrawGizmos()
                    {
                        // The base gizmos are drawn first, then the active domain on top, centered
                        // on this object's position.
                        base.OnDrawGizmos();

                        switch (type)
                        {
                            case DomainType.Circle:
                                circle.OnDrawGizmos(this.transform.position, Color.magenta);
                                break;
                            case DomainType.Rectangle:
                                rectangle.OnDrawGizmos(this.transform.position, Color.magenta);
                                break;
                        }
                    }
                }
            }
        }
    }
}
