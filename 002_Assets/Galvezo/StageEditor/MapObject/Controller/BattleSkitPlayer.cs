/*
 * A trigger role that saves the playback of a battle skit into map data. Boxing saves skitId, the
 * reactivatable flag and the player and enemy suspension flags. When enemies are suspended, it
 * also saves the ids of the spawners that are exempt. BoxingTransitions always returns one event
 * from the shared eventListener, named by the id plus "/play-battle-skit".
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
                /// 掛け合いの再生をするクラス
                /// </summary>
                public class BattleSkitPlayer : TriggerRoleBase
                {
                    /// <summary>
                    /// イベントリスナー名
                    /// </summary>
                    private const string eventName = "/play-battle-skit";

                    /// <summary>
                    /// Spawners exempt from enemy suspension. They are only saved when
                    /// suspendsEnemy is set.
                    /// </summary>
                    [SerializeField]
                    private List<Spawner> exceptedSpawners = new List<Spawner>();

                    /// <summary>
                    /// Skit ID
                    /// </summary>
                    public string skitId;

                    /// <summary>
                    /// このスキットが再演可能かどうか
                    /// </summary>
                    [SerializeField]
                    private bool reactivatable;
                    
                    /// <summary>
                    /// プレイヤーキャラの動きを止めるかどうか
                    /// </summary>
                    [SerializeField]
                    private bool suspendsPlayer;

                    /// <summary>
                    /// 敵キャラの動きを止めるかどうか
                    /// </summary>
                    [SerializeField]
                    private bool suspendsEnemy;

                    /// <summary>
                    /// マップ保存データ化
                    /// </summary>
                    /// <returns>保存データ</returns>
                    public override object Boxing()
                    {
                        var parameter = new Dictionary<string, object>();

                        // skitId is saved as it is, with no check for null or empty.
                        parameter["skitId"] = skitId;

                        parameter["reactivatable"] = this.reactivatable;

                        parameter["suspendsPlayer"] = this.suspendsPlayer;

                        parameter["suspendsEnemy"] = this.suspendsEnemy;

                        // Nullのが入っちゃってたので削除
                        exceptedSpawners.RemoveAll(x => x == null);

                        // When suspendsEnemy is false, the list is cleaned but no
                        // "exceptedSpawners" key is written.
                        if(suspendsEnemy && exceptedSpawners.Count != 0)
                        {
                            // 重複を削除
                            exceptedSpawners = exceptedSpawners.Distinct().ToList();

                            // Spawners are saved as their ids, in list order.
                            parameter["exceptedSpawners"] = exceptedSpawners.Select(x => x.GetId()).ToList();
                        }

                        // 格納
                        var dict = BaseData(GetId(), SolteRex.Action.MapRoleType.MapControllerBattleSkitPlayer);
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
                        transitions.Add(eventListener.Boxing(GetId() + BattleSkitPlayer.eventName));

                        return transitions;
                    }
                }
            }
        }
    }
}
