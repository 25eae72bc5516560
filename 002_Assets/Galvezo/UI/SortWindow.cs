/*
 * Pops up a list with one row per SortType and reports the pick through onChangedSort, then
 * closes.
 */
using SolteRex;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI
{
	public class SortWindow : Window
	{

		[SerializeField] Transform contentRoot;
		[SerializeField] GameObject sortListItemPrefab;

		private Dictionary<SortType, Toggle> sortToggles = new Dictionary<SortType, Toggle>();

		/// <summary>
		/// Starts with an empty delegate, so it can be raised even when nobody has subscribed.
		/// </summary>
		public event System.Action<SortType, bool> onChangedSort = delegate { };

		public override void OnOpen()
		{
			this.PopupOpen(base.OnOpen);
		}

		public override void OnClose()
		{
			this.PopupClose(base.OnClose);
		}

		public override bool OnBackKey()
		{
			PlayBackKeySe();
			CloseWindow();
			return true;
		}


		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="defaultType"></param>
		/// <param name="ascending"></param>
		/// <param name="messages"></param>
		public void Initialize(SortType defaultType, bool ascending, Dictionary<SortType, MessageId> messages)
		{
            // Creates one row for each enum value, and each row's label calls ToName, so every
            // value needs an entry in SortTypeExtension's table.
            var sortLists = System.Enum.GetValues(typeof(SortType)).Cast<SortType>().ToList();

            sortLists.ForEach(type =>
            {
                var item = Instantiate(sortListItemPrefab, contentRoot);
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    // The ascending flag captured at Initialize is passed back unchanged; this
                    // window does not change it.
                    OnClickSortType(type, ascending);
                });

                item.transform.Find("label").GetComponent<SyncText>().text = type.ToName();
                // Dictionary.Add throws on a duplicate key, so Initialize can run only once per
                // window instance.
                sortToggles.Add(type, item.transform.Find("Toggle").GetComponent<Toggle>());
            });

            //キャンセルボタンの接続
            transform.Find("Button_Cancel").GetComponent<Button>().onClick.AddListener(CloseWindow);

            sortToggles[defaultType].isOn = true;
		}

		/// <summary>
		/// ソートタイプがクリックされた時の処理
		/// </summary>
		/// <param name="type"></param>
		private void OnClickSortType(SortType type, bool ascending)
		{
			// Checks the chosen toggle, notifies listeners with the type and direction, then
			// closes.
			sortToggles[type].isOn = true;
			onChangedSort(type, ascending);
			CloseWindow();
		}
	}
}
