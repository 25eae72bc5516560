/*
 * A singleton MonoBehaviour that holds a list of SkitSetting entries given through
 * CacheSkitSetting and looks them up by skitId.Value. Awake destroys any duplicate instance. Start
 * turns on simulated asset bundle loading and loads common sound data. Both lookup helpers return
 * null until a list has been cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Asset;
using Galvezo.UI.Skit;
using Galvezo.Utility;
using UnityEngine;

namespace Galvezo
{
    namespace SkitPlayer
    {
        public class Controller : SingletonMonoBehaviour<Controller>
        {
            private List<SkitSetting> cachedSkitSetting;
            
            [SerializeField]
            private SkitMainWindow skitMainWindowPrefab;

            [SerializeField]
            private Transform skitWindowParent;
            
            [SerializeField]
            private SkitSelectWindow selectWindow;
            
            protected void Awake()
            {
                // Any instance other than Instance destroys its whole GameObject and returns at
                // once.
                if (this != Instance)
                {
                    Destroy(gameObject);
                    return;
                }
            }
            
            private void Start()
            {
                LoaderSettings.IsSimulatedAssetBundle = true;
                SoundLoader.LoadCommonData();
            }

            public void ShowSelectWindow()
            {
            }
            
            private SkitSetting GetSetting(string id)
            {
                if (cachedSkitSetting == null)
                {
                    return null;
                }
                
                // Returns the first entry whose id matches exactly, or null if none does.
                return cachedSkitSetting.Find(x => x.skitId.Value == id);
            }

            private String[] GetAllPresentSkitId()
            {
                if (cachedSkitSetting == null)
                {
                    return null;
                }
                // Ids come out in list order, with any duplicates kept.
                return cachedSkitSetting.Select(x => x.skitId.Value).ToArray();
            }

            public void CacheSkitSetting(List<SkitSetting> setting)
            {
                // Only the reference is stored, so later changes to the caller's list are seen
                // here; passing null clears the cache.
                cachedSkitSetting = setting;
            }
        }
    }
}
