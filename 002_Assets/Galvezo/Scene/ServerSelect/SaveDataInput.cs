/*
 * Keeps a save-slot name field and dropdown in step with ClientSaveData. It raises
 * onChangeSaveData whenever the active slot changes, which DevelopmentController uses to refresh
 * its fields. Initialize fills the dropdown from existing slot names and pushes the current name
 * through the same path as a typed entry.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Utility;

namespace Galvezo.Scene.ServerSelect
{
    public class SaveDataInput : MonoBehaviour
    {
        [SerializeField]
        InputField saveDataNameInput;

        [SerializeField]
        Dropdown saveDataNameDropdown;

        public event System.Action onChangeSaveData = () => { };

        public void Initialize()
        {
            var saveDataNames = ClientSaveData.AllSaveDataNames();
            var listItems = saveDataNames.Select(save => new Dropdown.OptionData(save)).ToList();

            saveDataNameDropdown.options.Clear();
            saveDataNameDropdown.AddOptions(listItems);

            saveDataNameInput.onEndEdit.AddListener(UpdateSaveDataName);
            saveDataNameDropdown.onValueChanged.AddListener(SelectSaveData);

            // セーブデータ名の挿入
            saveDataNameInput.text = ClientSaveData.SaveDataName;
            // Invoking onEndEdit runs UpdateSaveDataName, which raises the change event only for
            // an existing slot. With no slots at all it would not, so the event is raised below
            // instead.
            saveDataNameInput.onEndEdit.Invoke(ClientSaveData.SaveDataName); // データを更新
            if (saveDataNames.Count == 0)
            {
                onChangeSaveData.Invoke();
            }
        }

        private void UpdateSaveDataName(string saveName)
        {
            ClientSaveData.SaveDataName = saveName;

            // 入力したセーブデータがすでに存在するなら、ドロップダウンへ反映する
            var saveDataNames = ClientSaveData.AllSaveDataNames();
            if (saveDataNames.Contains(saveName))
            {
                var index = saveDataNames.IndexOf(saveName);
                saveDataNameDropdown.value = index;
                onChangeSaveData.Invoke();
            }
        }

        void SelectSaveData(int index)
        {
            var saveDataName = saveDataNameDropdown.captionText.text;
            // Comparing with the active name keeps the event from firing twice when
            // UpdateSaveDataName has just set the dropdown to match.
            if (saveDataName != ClientSaveData.SaveDataName)
            {
                ClientSaveData.SaveDataName = saveDataNameInput.text = saveDataName; // データを更新
                onChangeSaveData.Invoke();
            }
        }
    }
}
