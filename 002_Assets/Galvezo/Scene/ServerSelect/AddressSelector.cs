/*
 * Lets the user pick API, asset bundle and cache server endpoints from a dropdown. Index 0
 * restores the last-used setting, index 1 is a custom entry, and higher indices map onto the
 * preset list. Choosing an entry pushes its values into the three ServerAddressInput fields, while
 * typing in any field flips the dropdown to custom.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Utility;
using Galvezo.Utility.Config;

namespace Galvezo.Scene.ServerSelect
{
    class AddressSelector : MonoBehaviour
    {
        [SerializeField]
        Dropdown presetDropdown;
        [SerializeField]
        ServerAddressInput apiAddress;
        [SerializeField]
        ServerAddressInput assetBundleAddress;
        [SerializeField]
        ServerAddressInput cacheAddress;

        NetworkHostData lastTimeSetting;
        ConnectionServerList serverList;

        /// <summary>
        /// Built anew from the inputs' current values on each read, so it reflects manual edits as
        /// well as preset choices.
        /// </summary>
        public NetworkHostData SelectHostData => new NetworkHostData
        {
            ApiServerHost = apiAddress.IpAddress,
            ApiServerPort = apiAddress.Port,
            AssetBundleServerHost = assetBundleAddress.IpAddress,
            AssetBundleServerPort = assetBundleAddress.Port,
            CacheServerHost = cacheAddress.IpAddress,
            CacheServerPort = cacheAddress.Port,
        };

        void Awake()
        {
            // Any edit in one of the address fields moves the dropdown to the custom entry,
            // showing that the values no longer match a preset.
            apiAddress.OnChangeInput += SelectCustom;
            assetBundleAddress.OnChangeInput += SelectCustom;
            cacheAddress.OnChangeInput += SelectCustom;
        }

        void OnDestroy()
        {
            apiAddress.OnChangeInput -= SelectCustom;
            assetBundleAddress.OnChangeInput -= SelectCustom;
            cacheAddress.OnChangeInput -= SelectCustom;
        }

        void SelectCustom()
        {
            // Setting value raises onValueChanged when it changes, which calls SelectPreset(1).
            // That branch does nothing, so the typed values stay.
            presetDropdown.value = 1;
        }

        public void SetAddress(NetworkHostData lastTimeSetting, ConnectionServerList serverList)
        {
            this.lastTimeSetting = lastTimeSetting;
            this.serverList = serverList;
            // The listener is removed while the options and value are rebuilt, so setting value to
            // 0 cannot call SelectPreset early. SelectPreset(0) is then called once explicitly to
            // load the last-used values.
            presetDropdown.onValueChanged.RemoveListener(SelectPreset);
            presetDropdown.options.Clear();
            presetDropdown.options.Add(new Dropdown.OptionData("前回使用したサーバ"));
            presetDropdown.options.Add(new Dropdown.OptionData("カスタム"));
            presetDropdown.options.AddRange(serverList.settings.Select(x => new Dropdown.OptionData(x.name)));
            presetDropdown.value = 0;
            presetDropdown.captionText.text = "前回使用したサーバ";
            presetDropdown.onValueChanged.AddListener(SelectPreset);
            SelectPreset(0);
        }

        void SelectPreset(int index)
        {
            if (index == 0)
            {
                apiAddress.Set(lastTimeSetting.ApiServerHost, lastTimeSetting.ApiServerPort);
                assetBundleAddress.Set(lastTimeSetting.AssetBundleServerHost, lastTimeSetting.AssetBundleServerPort);
                cacheAddress.Set(lastTimeSetting.CacheServerHost, lastTimeSetting.CacheServerPort);
            }
            else if (index == 1)
            {
                // nop
            }
            else
            {
                // Presets follow the two fixed entries, so dropdown index 2 selects settings[0]
                // and index 3 selects settings[1].
                var max = serverList.settings[index - 2];
                apiAddress.Set(max.ApiServerHost, max.ApiServerPort);
                assetBundleAddress.Set(max.AssetBundleServerHost, max.AssetBundleServerPort);
                cacheAddress.Set(max.CacheServerHost, max.CacheServerPort);
            }
        }
    }
}
