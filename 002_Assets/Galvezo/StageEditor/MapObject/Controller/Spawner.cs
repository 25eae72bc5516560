/*
 * Serializes a spawner's enemy waves, and the objects each wave or the whole spawner triggers,
 * into nested dictionaries and lists for the stage JSON, and draws its layout in the scene view.
 * Boxing writes the repeat flag and one list per wave, rebuilding each wave through a new
 * SpawnerElements so that every enemy ID is checked before its elements are boxed.
 * BoxingTransitions emits one listener entry per element plus one for the spawner finish event,
 * and GetTriggerList gathers the targets of those same listeners. The inherited eventListener is
 * the one object all three of these paths share.
 */
namespace Galvezo.StageEditor.MapObject.Controller
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using UnityEngine;
    using SolteRex.Action;
    using Galvezo.StageEditor.MapObject.Model;

    /// <summary>
    /// スポナー
    /// </summary>
    public class Spawner : TriggerRoleBase
    {
        /// <summary>
        /// スポナー生成終了通知のイベント名
        /// </summary>
        private const string spawnerEventName = "/spawner-finish";

        /// <summary>
        /// Wave生成終了通知のイベント名
        /// </summary>
        private const string waveEventName = "/wave-finish";

        /// <summary>
        /// Waveを繰り返すか
        /// </summary>
        [SerializeField]
        public bool isRepeat = false;

        /// <summary>
        /// Waveの設定リスト
        /// </summary>
        [SerializeField]
        public List<SpawnerElements> waveSettingList = new List<SpawnerElements>();

        /// <summary>
        /// 終了時のイベントリスナー
        /// </summary>
        public EventListener EventListener
        {
            // Exposes the inherited listener that BoxingTransitions binds to the spawner-finish
            // event name and whose targets GetTriggerList appends last.
            get { return this.eventListener; }
        }

        /// <summary>
        /// OnDrawGizmosはギズモ表示時に描画される。
        /// </summary>
        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();

            // Yellow is set after the base draw and stays in effect for the portal, arrows and
            // circles below, because each point's gizmo is handed Gizmos.color.
            Gizmos.color = Color.yellow;

            // ポータル表示
            GizmosUtility.DrawPortal(transform.position, 0, 4, 1f, 24, 12);

            // 出現場所に円を描画
            foreach (var wave in this.waveSettingList)
            {
                foreach (var element in wave.elements)
                {
                    // 範囲をギズモで表示
                    foreach (var point in element.areaPoints)
                    {
                        // The arrow ends at the spawner position plus the point's position, so
                        // every area point is treated as an offset from the spawner.
                        GizmosUtility.DrawArrow(this.transform.position, this.transform.position + point.transform.position);
                        // The circle is drawn at the spawner position plus the point offset, in
                        // the yellow set above.
                        point.OnDrawGizmos((this.transform.position), Gizmos.color);
                    }
                }
            }
        }

        /// <summary>
        /// トリガー対象のオブジェクト一覧を返す
        /// </summary>
        public override List<RoleBase> GetTriggerList()
        {
            // Flattens the wave-finish targets of every element across all waves, then appends the
            // spawner's own targets; nulls and duplicates are not removed here.
            var result = this.waveSettingList.SelectMany(x => x.elements.SelectMany(y => y.waveFinishListener.triggerList)).ToList();
            result.AddRange(this.eventListener.triggerList);

            return result;
        }

        /// <summary>
        /// JSONに変換
        /// </summary>
        public override object Boxing()
        {
            var param = new Dictionary<string, object>();

            // Waveのループ設定
            param["isRepeat"] = isRepeat;

            // Wave設定
            if (this.waveSettingList.Count == 0)
            {
                // A spawner with no waves cannot be exported, and the GameObject name is put first
                // in the message so it can be found in the scene.
                throw new ArgumentException(string.Format("{0}:スポナーにWaveが1つも設定されていません。", this.gameObject.name));
            }
            else
            {
                var list = new List<object>();
                foreach (var item in waveSettingList)
                {
                    // Building a new SpawnerElements throws on the first element without an enemy
                    // ID; only then is each element boxed relative to this transform.
                    list.Add(new SpawnerElements(item.elements).Boxing(this.transform));
                }

                // The value is a list of waves, and each wave is a list of element dictionaries.
                param["wave"] = list;
            }

            // The id and the role type go into the base dictionary, and this role's settings are
            // stored under its 'parameter' key.
            var result = this.BaseData(this.GetId(), MapRoleType.spawner);
            result["parameter"] = param;

            return result;
        }

        /// <summary>
        /// Transitions部分をBoxingして返す
        /// </summary>
        public override List<object> BoxingTransitions()
        {
            // Event names are the id, '/wave-finish', then the 1-based wave and element numbers,
            // so wave 2, element 1 becomes '<id>/wave-finish2-1'. Listeners with no targets box to
            // null and are removed by the Where.
            var result = this.waveSettingList
                .SelectMany((wave, index) => wave.elements.Select((y, i) => y.waveFinishListener.Boxing(this.GetId() + waveEventName + (index + 1) + "-" + (i + 1)) as Dictionary<string, object>))
                .Where(dict => dict != null && dict.Any())
                .Select(x => (object)x)
                .ToList();
            // The spawner-finish entry goes last, after every wave entry.
            result.AddRange(new List<object> { eventListener.Boxing(this.GetId() + spawnerEventName) });

            // Null is returned instead of an empty list when nothing was collected.
            if (!result.Any())
            {
                return null;
            }

            return result;
        }
    }
}
