/*
 * Holds the objects to trigger when an event fires and boxes them as an event name paired with
 * their ids, or as null when no targets remain.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System.Collections.Generic;
    using System.Linq;
    using Galvezo.StageEditor.MapObject.Controller;
    using UnityEngine;

    /// <summary>
    /// 終了時のイベント・リスナー
    /// </summary>
    [System.Serializable]
    public class EventListener
    {
        /// <summary>
        /// トリガーするべきオブジェクト一覧
        /// </summary>
        public List<RoleBase> triggerList = new List<RoleBase>();

        /// <summary>
        /// オブジェクトをJsonに変換する
        /// </summary>
        public object Boxing(string eventName)
        {
            // Boxing changes the stored list itself: unassigned entries are removed here and
            // duplicates are collapsed below, before any ids are read.
            this.triggerList.RemoveAll(x => x == null);
            if (this.triggerList.Count == 0)
            {
                // Null, not an empty map, signals no targets; Spawner's BoxingTransitions filters
                // these nulls out of its wave entries.
                return null;
            }

            triggerList = triggerList.Distinct().ToList();

            return new Dictionary<string, object>()
            {
                { "event", eventName },
                { "trigger", this.triggerList.Select(x => x.GetId()).ToList() },
            };
        }
    }
}
