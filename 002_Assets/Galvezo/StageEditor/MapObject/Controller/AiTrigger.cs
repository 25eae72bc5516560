/*
 * A trigger role that saves an AI trigger into map data. Its parameters are the GameObject's name
 * as "triggerTag" and the canTriggerAgain flag, wrapped with the MapControllerAiTrigger role type.
 * BoxingTransitions always returns one event from the shared eventListener, named by the id plus
 * "/ai-trigger".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo
{
    namespace StageEditor
    {
        namespace MapObject
        {
            namespace Controller
            {
                /// <summary>
                /// AIトリガーを保持するクラス
                /// </summary>
                public class AiTrigger : TriggerRoleBase
                {
                    /// <summary>
                    /// イベントリスナー名
                    /// </summary>
                    private const string eventName = "/ai-trigger";    

                    #region Serialized Data

                    /// <summary>
                    /// 何回も発火可能かどうか
                    /// </summary>
                    [SerializeField]
                    private bool canTriggerAgain;
                    #endregion

                    /// <summary>
                    /// マップ保存データ化
                    /// </summary>
                    /// <returns>保存データ</returns>
                    public override object Boxing()
                    {
                        var parameter = new Dictionary<string, object>();

                        // The object's name is saved as the tag, so renaming the GameObject
                        // changes the saved data.
                        parameter["triggerTag"] = this.gameObject.name;

                        parameter["canTriggerAgain"] = this.canTriggerAgain;

                        // 格納
                        var dict = BaseData(GetId(), SolteRex.Action.MapRoleType.MapControllerAiTrigger);
                        dict["parameter"] = parameter;
                        return dict;
                    }

                    /// <summary>
                    /// トランジションの保存データ化
                    /// </summary>
                    /// <returns>保存データ</returns>
                    public override List<object> BoxingTransitions()
                    {
                        var transitions = new List<object>();

                        // 条件を満たしていればイベントの発行
                        transitions.Add(eventListener.Boxing(GetId() + AiTrigger.eventName));

                        return transitions;
                    }
                }
            }
        }
    }
}        
