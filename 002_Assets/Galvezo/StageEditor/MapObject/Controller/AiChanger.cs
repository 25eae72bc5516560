/*
 * A trigger role that saves an AI change into map data. Boxing puts identification, enemyId and
 * aiGroupId under "parameter", inside the dictionary BaseData builds from this object's id and the
 * MapControllerAiChanger role type. If either id string is null or empty, Boxing throws an
 * ArgumentException naming the GameObject, so saving stops rather than writing an incomplete
 * entry. BoxingTransitions returns a single event from the shared eventListener, named by the id
 * plus "/ai-changer".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolteRex.Action;

namespace Galvezo
{
    namespace StageEditor
    {
        namespace MapObject
        {
            namespace Controller
            {
                /// <summary>
                /// AI変更の制御ロールを保持するクラス
                /// </summary>
                public class AiChanger : TriggerRoleBase
                {
                    /// <summary>
                    /// イベントリスナー名
                    /// </summary>
                    private const string eventName = "/ai-changer";

                    #region Serialized Data
                    
                    /// <summary>
                    /// エネミーID
                    ///  エディタ側で入力した文字列、コード生成前にグループIDに変換する
                    /// </summary>
                    [SerializeField]
                    public string enemyId;

                    /// <summary>
                    /// 味方か敵か変更するか
                    /// </summary>
                    [SerializeField]
                    private SolteRex.IdentificationFriendOrFoe identification;

                    /// <summary>
                    /// AIグループID
                    /// </summary>
                    [SerializeField]
                    public string aiGroupId;

                    #endregion

                    /// <summary>
                    /// マップ保存データ化
                    /// </summary>
                    /// <returns>保存データ</returns>
                    public override object Boxing()
                    {
                        var parameter = new Dictionary<string, object>();

                        // The enum value is stored as it is, not converted to an int or a string.
                        parameter["identification"] = identification;

                        if (String.IsNullOrEmpty(this.enemyId))
                        {
                            // The message starts with the GameObject's name so the misconfigured
                            // object can be found. The partly filled parameter dictionary is
                            // dropped.
                            throw new ArgumentException(string.Format("{0}:enemyIdが指定されていません", gameObject.name));
                        }
                        parameter["enemyId"] = this.enemyId;

                        if (String.IsNullOrEmpty(this.aiGroupId))
                        {
                            throw new ArgumentException(string.Format("{0}:aiGroupIdが指定されていません", gameObject.name));
                        }
                        parameter["aiGroupId"] = this.aiGroupId;

                        // 格納
                        var dict = BaseData(GetId(), SolteRex.Action.MapRoleType.MapControllerAiChanger);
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
                        transitions.Add(eventListener.Boxing(GetId() + AiChanger.eventName));

                        return transitions;
                    }
                }
            }
        }
    }
}
