/*
 * Filters, sorts and trims a set of skill cards for display, then hands the result to the layout.
 * Awake restores the saved sort and filter settings, or defaults, and shares the sorter, filter
 * and UpdateList with the CardListDecoration component. OnDestroy writes those settings back.
 * Initilized supplies the cards and tap handlers, wires every layout item to them, and draws the
 * list. Changes to the exclude list only show after UpdateList runs again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using UnityEngine;

namespace Galvezo.UI.Strengthening.SkillCard
{
    using SkillCard = Galvezo.Network.Rpc.SkillCard;

    /// <summary>
    /// リストコンテナ
    /// ソート・フィルタを管理
    /// 再生成後にListを設定、リストに対して表示に必要なデータを保持するCardListParameterの製造をする
    /// このParameterListはソートやフィルタのためにデータを補完できるようにもする
    /// </summary>
    [RequireComponent(typeof(CardListDecoration))]
    internal class StrengtheningCardList : MonoBehaviour
    {
        [SerializeField]
        StrengtheningCardListLayout layout = default;

        /// <summary>
        /// UpdateList reads this list but never reorders it, so filtering and sorting always start
        /// from the order the cards were given in.
        /// </summary>
        List<CardListParameter> paramList = new List<CardListParameter>();
        private SkillCardSorter sorter;
        private SkillCardFilter filter;
        /// <summary>
        /// 除外するリスト
        /// </summary>
        private List<SkillCard> excludeList = new List<SkillCard>();
        /// <summary>
        /// Both handlers do nothing until Initilized assigns the caller's callbacks.
        /// </summary>
        private Action<string> onSelect = _ => { };
        private Action<string> onLongTap = _ => { };

        public List<CardListParameter> ParamList => paramList;

        void Awake()
        {
            if (!ClientSaveData.GetData(ClientSaveDataKey.StrengthCardListSortParam, out SortParameter sortParameter))
            {
                // データがないならデフォルトを適用
                sortParameter = SortParameter.GenerateDefaultCardParam();
            }

            // The saved sort type and rarities are stored as integers and are cast back to their
            // enum types here.
            sorter = new SkillCardSorter((SortType)sortParameter.sortType, sortParameter.ascend);
            filter = new SkillCardFilter
                     (
                         sortParameter.rarities.Select(x => (SkillCardRarity)x).ToList(),
                         sortParameter.gokuiIds.Select(x => new GokuiId(x)).ToList()
                     );
            // The decoration works on these same sorter and filter instances, so its changes are
            // applied when it calls UpdateList.
            GetComponent<CardListDecoration>().Setup(sorter, filter, UpdateList);
        }

        void OnDestroy()
        {
            // 保存
            var save = new SortParameter
                       (
                           sorter.SortedType,
                           sorter.Ascend,
                           filter.Rarities,
                           filter.GokuiIds
                        );
            // Awake reads this same key, so the next instance starts with the current sort and
            // filter settings.
            ClientSaveData.SetData(ClientSaveDataKey.StrengthCardListSortParam, save);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="cards"></param>
        public void Initilized(List<SkillCard> cards, Action<string> onSelect, Action<string> onLongTap)
        {
            this.onSelect = onSelect;
            this.onLongTap = onLongTap;

            // Every entry starts with selectNumbser at -1 and all flags false.
            paramList = new List<CardListParameter>(cards.Select(x => new CardListParameter { card = x, selectNumbser = -1 }));

            // 表示用にレイアウトを整列します
            layout.Setup();
            foreach (var item in layout.ItemList)
            {
                // Items call the private wrappers, which read the handler fields at tap time, so
                // the callbacks assigned above are the ones used.
                item.RegisterEvent(OnSelect, OnLongTap);
            }

            UpdateList();
        }

        /// <summary>
        /// リストを更新する
        /// 表示用のゲストデータ自体に手を加えると、
        /// ソートの更新時にまたTitleの順番で並んでしまうため、
        /// 都度ゲストデータから参照して結果的に必要なものを新しくListにして渡すのがの方法が良さげ?
        /// </summary>
        public void UpdateList()
        {
            IEnumerable<CardListParameter> list = paramList;

            // Filtering runs before sorting, so the sorter only orders the cards that remain.
            list = filter.Execution(list);

            list = sorter.Execution(list);

            // Cards are matched by Id. If the exclude list holds a card with Id "A", every entry
            // whose card has Id "A" is hidden.
            if (excludeList != null)
                list = list.Where(x => !excludeList.Any(card => card.Id == x.card.Id));

            layout.UpdateList(list.ToArray());
        }

        /// <summary>
        /// 除外リストを設定
        /// </summary>
        public void SetExcludeList(IEnumerable<SkillCard> exclude)
        {
            excludeList.Clear();
            // This replaces the previous exclusions rather than adding to them.
            excludeList.AddRange(exclude);
        }

        /// <summary>
        /// 除外リストをクリアする
        /// </summary>
        public void ClearExcludeList()
        {
            excludeList.Clear();
        }

        void OnSelect(string id)
        {
            onSelect.Invoke(id);
        }

        void OnLongTap(string id)
        {
            onLongTap.Invoke(id);
        }
    }

    /// <summary>
    /// リストラベル用パラメータ
    /// </summary>
    internal class CardListParameter : ICardHolder
    {
        public SkillCard card = null;
        public bool disabled = false;
        public bool selected = false;
        public bool equipped = false;
        public bool skillLevelUp = false;
        public int selectNumbser;

        /// <summary>
        /// カードを取得する
        /// </summary>
        public SkillCard Card => card;
    }
}
