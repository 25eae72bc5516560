/*
 * A trigger role that saves a background music change into map data. Boxing stores the chosen
 * QuestBgmType under "parameter", wrapped with the MapControllerBgmChanger role type.
 * BoxingTransitions always returns one event from the shared eventListener, named by the id plus
 * "/bgm-changer".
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
                /// BGM変更の制御ロールを保持するクラス
                /// </summary>
                public class BgmChanger : TriggerRoleBase
                {
                    /// <summary>
                    /// イベントリスナー名
                    /// </summary>
                    private const string eventName = "/bgm-changer";

                    #region Serialized Data
                    [SerializeField]
                    public SolteRex.QuestBgmType bgmType;
                    #endregion

                    /// <summary>
                    /// マップ保存データ化
                    /// </summary>
                    /// <returns>保存データ</returns>
                    public override object Boxing()
                    {
                        var parameter = new Dictionary<string, object>();
                        // The enum is saved as its member name, so renaming a member changes the
                        // saved data while reordering members does not.
                        parameter["bgmType"] = this.bgmType.ToString();

                        // 格納
                        var dict = BaseData(GetId(), SolteRex.Action.MapRoleType.MapControllerBgmChanger);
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
                        transitions.Add(eventListener.Boxing(GetId() + BgmChanger.eventName));

                        return transitions;
                    }
                }
            }
        }
    }
}
