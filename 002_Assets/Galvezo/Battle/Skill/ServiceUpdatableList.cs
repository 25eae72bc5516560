/*
 * Keeps the running skill services in a table keyed by skill instance ID, so that they can be
 * cancelled or paused from outside. Services enter with Add and leave with Remove. Cancel and
 * incoming hit-stop notifications both look a service up through Find, and they do nothing when
 * the ID is not registered. RegisterReceiveMethod hooks the receiver's hit-stop event, and Dispose
 * unhooks it from the same stored receiver, so the two calls belong to one instance.
 */
using SolteRex;
using SolteRex.Action;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Galvezo.Battle.Skill
{
    /// <summary>
    /// スキルのサービスを実行するクラスです。
    /// </summary>
    public class ServiceUpdatableList:IDisposable
    {
        private IReceiver receiver; 
        private Dictionary<SkillInstanceID, ServiceUpdatable> services = new Dictionary<SkillInstanceID, ServiceUpdatable>();


        #region Add
        /// <summary>
        /// サービスを追加する
        /// </summary>
        public void Add(SkillInstanceID id,ServiceUpdatable updatable)
        {
            // Dictionary.Add throws ArgumentException when the ID is already present, so each
            // skill instance can be added only once until it is removed.
            services.Add(id,updatable);
        }
        #endregion

        #region Remove
        /// <summary>
        /// サービスを削除する
        /// </summary>
        public void Remove(SkillInstanceID id)
        {
            // Removing an ID that is not registered is a no-op.
            services.Remove(id);
        }
        #endregion

        #region Cancel
        /// <summary>
        /// 指定IDのサービスをキャンセルする
        /// </summary>
        public void Cancel(SkillInstanceID id)
        {
            var service = Find(id);
            if (service != null)
            {
                service.Cancel();
            }
        }

        /// <summary>
        /// 指定IDのサービスを返す
        /// </summary>
        private ServiceUpdatable Find(SkillInstanceID id)
        {
            return (services.ContainsKey (id))? services [id]:null;
        }
        #endregion

        #region 受信データにより実行を開始する
        /// <summary>
        /// 受信メソッドを登録する
        /// </summary>
        public void RegisterReceiveMethod(IReceiver receiver)
        {
            this.receiver = receiver;
            // A null receiver is stored but nothing is subscribed, and Dispose then has nothing to
            // unhook.
            if (this.receiver != null) {
                this.receiver.OnRecvHitStopNotification += ReceiveHitStopNotification;
            }
        }

        public void Dispose(){
            if (receiver != null) {
                receiver.OnRecvHitStopNotification -= ReceiveHitStopNotification;
            }
        }
        //------------------------------------------------------------------
        // ヒットストップの開始

        void ReceiveHitStopNotification(HitStopNotification notification)
        {
            var service = Find (notification.skillInstanceID);
            if (service != null) {
                // The duration arrives in seconds: 0.15 becomes a 150 ms TimeSpan passed to the
                // service's Pause.
                service.Pause (TimeSpan.FromSeconds(notification.hitStopDuration));
            }
        }


        #endregion
    }
}
