/*
 * Per-enemy spawn settings, and the per-wave set of them, checked as they are turned into
 * dictionaries. SpawnerElements copies the settings and throws on construction for any entry
 * without an enemy ID. Its Boxing passes each element the spawner's transform and the element's
 * zero-based position. SpawnerElement.Boxing throws on a count below one, on no area points, or on
 * a negative delay, waiting time or detection range, naming the spawner's GameObject. Spawner
 * builds one SpawnerElements per wave during its own Boxing.
 */
namespace Galvezo.StageEditor.MapObject.Model
{
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using UnityEngine;
    using Galvezo.StageEditor.MapObject.Controller;
    using SolteRex.Action;

    /// <summary>
    /// Spawner設定情報
    /// </summary>
    [Serializable]
    public class SpawnerElement
    {
        /// <summary>
        /// オープン状態かどうか
        /// </summary>
        public bool foldOut = false;

        /// <summary>
        /// エネミーID
        /// </summary>
        [SerializeField]
        public string enemyId;

        /// <summary>
        /// エネミーの同時出現数
        /// </summary>
        [SerializeField]
        public int enemyCount = 1;

        /// <summary>
        /// Wave終了時のイベントリスナー
        /// </summary>
        [SerializeField]
        public EventListener waveFinishListener = new EventListener();

        /// <summary>
        /// 出現範囲座標
        /// </summary>
        [SerializeField]
        public List<Pointing> areaPoints = new List<Pointing>();

        /// <summary>
        /// エネミーの出現方向をランダムにするかどうか
        /// </summary>
        [SerializeField]
        public bool randomAppearanceDirection = true;

        /// <summary>
        /// エネミーの出現方向
        /// </summary>
        [SerializeField]
        public float appearanceDirection;

        /// <summary>
        /// エネミーの出現ディレイ時間
        /// </summary>
        [SerializeField]
        public float appearanceDelay;

        /// <summary>
        /// エネミーの出現後待機時間
        /// </summary>
        [SerializeField]
        public float appearanceWaitingTime;

        /// <summary>
        /// エネミーのアイテムドロップタイプ
        /// </summary>
        [SerializeField]
        public ItemDropType itemDropType;

        /// <summary>
        /// ボスのHPを表示するかどうか
        /// </summary>
        [SerializeField]
        public bool displayBossHp;

        /// <summary>
        /// ターゲットにするまでの感知範囲
        /// </summary>
        [SerializeField]
        public float detectionRange = 20.0f;

        /// <summary>
        /// JSONに変換
        /// </summary>
        public object Boxing(Transform spawnerTransform, int index)
        {
            // Keys are added in a fixed order with checks in between, so the first failing check
            // stops the export and the partly filled map is discarded along with the exception.
            var param = new Dictionary<string, object>();

            // エネミーID
            param["enemyId"] = this.enemyId;

            // 同時出現数
            if (this.enemyCount <= 0)
            {
                // The count must be at least 1; zero or a negative value stops the export.
                throw new ArgumentOutOfRangeException(string.Format("{0}:エネミー個別設定にエネミーの数が設定されていません。", spawnerTransform.gameObject.name));
            }

            param["enemyCount"] = this.enemyCount;

            // クエストクリアが設定されているかどうか
            param["questClear"] = waveFinishListener.triggerList.Any(x => x as QuestClear);

            // 出現座標
            if (this.areaPoints.Count == 0)
            {
                // At least one area point is required for each element.
                throw new ArgumentException(string.Format("{0}:エネミー個別設定に出現範囲が設定されていません。", spawnerTransform.gameObject.name));
            }
            else
            {
                // Each point is boxed with the spawner's transform, so its position becomes the
                // spawner position plus the offset and its scale is multiplied by the spawner's
                // lossy scale.
                param["area"] = this.areaPoints.Select(point => point.Boxing(spawnerTransform)).ToList();
            }

            // The random flag and the fixed direction are both always written, and the flag does
            // not cause the direction to be left out.
            param["randomAppearanceDirection"] = this.randomAppearanceDirection;

            // エネミーの出現方向
            param["appearanceDirection"] = this.appearanceDirection;

            // 出現ディレイ時間
            if (this.appearanceDelay < 0)
            {
                // Zero is allowed and only negative values fail; the waiting time and detection
                // range below follow the same rule.
                throw new ArgumentException(string.Format("{0}:エネミー個別設定に設定された出現ディレイ時間が不正です。", spawnerTransform.gameObject.name));
            }

            param["appearanceDelay"] = this.appearanceDelay;

            // 出現後待機時間
            if (this.appearanceWaitingTime < 0)
            {
                throw new ArgumentException(string.Format("{0}:エネミー個別設定に設定された出現後待機時間が不正です。", spawnerTransform.gameObject.name));
            }

            param["appearanceWaitingTime"] = this.appearanceWaitingTime;

            // アイテムのドロップタイプ
            param["itemDropType"] = this.itemDropType;

            // ボスのHP表示
            param["displayBossHp"] = this.displayBossHp;

            // ターゲットにするまでの感知範囲
            if (this.detectionRange < 0)
            {
                // A detection range of exactly 0 passes this check.
                throw new ArgumentException(string.Format("{0}:エネミー個別設定に設定された感知範囲が不正です。", spawnerTransform.gameObject.name));
            }

            param["detectionRange"] = this.detectionRange;

            // 順番
            param["index"] = index;

            // The index is the element's zero-based position within its wave, supplied by
            // SpawnerElements.Boxing.
            return param;
        }
    }

    /// <summary>
    /// Spawner設定情報一覧
    /// </summary>
    [Serializable]
    public class SpawnerElements
    {
        /// <summary>
        ///　エネミーごとのSpawner設定
        /// </summary>
        public List<SpawnerElement> elements = new List<SpawnerElement>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SpawnerElements(List<SpawnerElement> settingList)
        {
            // The settings are copied by reference, so the elements are shared with the caller's
            // list.
            var count = settingList.Count;
            for (int i = 0; i < count; i++)
            {
                var eachSetting = settingList[i];
                // A null or empty enemy ID throws at the first such element, and the half-built
                // object is never returned.
                if (string.IsNullOrEmpty(eachSetting.enemyId))
                {
                    throw new ArgumentException(string.Format("{0}番目のWaveにエネミーIDが設定されていません。", i));
                }

                this.elements.Add(eachSetting);
            }
        }

        /// <summary>
        /// JSONに変換
        /// </summary>
        public List<object> Boxing(Transform spawnerTransform)
        {
            // リストにして返す
            return this.elements.Select((x, index) => x.Boxing(spawnerTransform, index)).ToList();
        }
    }
}
