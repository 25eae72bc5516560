/*
 * Slides the viewer's side panel in and out, and opens ParameterSelectWindow pickers for server,
 * map, character, enemy and cut-in. Choices are written into the reactive values of ViewerModel or
 * passed to callbacks. Initilized must be called before the map, character and enemy pickers,
 * ChangeFps or ReturnTitle are used, because they depend on the model and the return callback.
 * Each picker first closes the side panel if it is open, and each is parented next to this window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Galvezo.Camera;
using Galvezo.Scene.Action.Input;
using Galvezo.Utility.Config;
using System.Linq;
using Galvezo.UI;
using UniRx;
using Galvezo.Effect;

namespace Galvezo.Viewer
{
    public class OperationWindow : MonoBehaviour
    {
        [SerializeField]
        private WindowCloser closer;

        [SerializeField]
        private UnityEngine.UI.Button cutInButton;

        [SerializeField]
        private ParameterSelectWindow paramSelectWindowPrefab;
        
        /// <summary>
        /// True while the panel is slid out to x = -200.
        /// </summary>
        bool isOpen = false;
        RectTransform rect;

        ViewerModel model;

        Action onReturnTitle;

        void Awake()
        {
            // UIを閉じる
            isOpen = false;
            rect = GetComponent<RectTransform>();
        }
        public void ToggleDisplay()
        {
            isOpen = !isOpen;
            // anchoredPosition x switches between -200 and 0, while y is copied from the
            // world-space transform position.
            rect.anchoredPosition = new Vector2(isOpen ? -200 : 0, transform.position.y);
            closer.ToggleEnable();
        }

        public void Initilized(ViewerModel model, Action onReturnTitle)
        {
            this.model = model;
            this.onReturnTitle = onReturnTitle;

            // The button is white while cut-in playback is enabled and gray while it is disabled.
            // CutInToggle keeps the same colour rule.
            cutInButton.image.color = CutInPlayer.IsPlay ? Color.white : Color.gray;
        }

        public void OpenSelectServer(ConnectionServerList list, Action<string> onSelect)
        {
            var window = Instantiate(paramSelectWindowPrefab);
            window.transform.SetParent(transform.parent, false);
            // The callback receives the chosen server's name.
            window.Setup("サーバーを選んでください", list.settings.Select(x => x.name).ToArray(), id =>
            {
                onSelect.Invoke(id);
            }, true);
        }

        public void OpenMapChangeWindow()
        {
            if(isOpen)
            {
                ToggleDisplay();
            }

            var window = Instantiate(paramSelectWindowPrefab);
            window.transform.SetParent(transform.parent, false);
            // The chosen map is published through CurrentMapName. If no character has been chosen
            // yet, the character picker opens straight after.
            window.Setup("Mapを選択してください", Loader.MapNames, scene =>
            {
                // scene名に変更があることを通知
                model.CurrentMapName.Value = scene;
                
                // ユーザーも選択されてないとシーンのロードが止まっちゃうので誘導
                if(model.CurrentCharacterId.Value == null)
                {
                    OpenCharacterChangeWindow();
                }
            });
        }

        public void OpenCharacterChangeWindow()
        {
            if (isOpen)
            {
                ToggleDisplay();
            }

            var window = Instantiate(paramSelectWindowPrefab);
            window.transform.SetParent(transform.parent, false);
            window.Setup("キャラを選んでください", Loader.CharacterIds, id =>
            {
                // id変更を通知
                model.CurrentCharacterId.Value = id;
            }, true);
        }

        public void OpenEnemyChangeWindow()
        {
            if (isOpen)
            {
                ToggleDisplay();
            }

            var window = Instantiate(paramSelectWindowPrefab);
            window.transform.SetParent(transform.parent, false);
            // Lists Loader.EnemyIds and writes the chosen id into CurrentCharacterId.
            window.Setup("キャラを選んでください", Loader.EnemyIds, id =>
            {
                // id変更を通知
                model.CurrentCharacterId.Value = id;
            }, true);
        }
        
        public void OpenCutInWindow()
        {
            if (isOpen)
            {
                ToggleDisplay();
            }
            
            var window = Instantiate(paramSelectWindowPrefab);
            window.transform.SetParent(transform.parent, false);
            // close is false, so the picker stays open and several cut-ins can be played in turn.
            // Each pick loads its data first and then plays it. AddTo disposes the subscription
            // when this window is destroyed.
            window.Setup("再生するのを選んで", Loader.CutInNames,  name =>
            {
                Loader.CutInDataGetOrLoadAsync(name).Subscribe(_ =>
                {
                    CutInPlayer.Instance.Play(name, "animation", 1.0f, () =>
                    {
                    }, 0.0f);
                }).AddTo(this);
            }, false);
        }

        public void CutInToggle()
        {
            CutInPlayer.IsPlay = !CutInPlayer.IsPlay;

            cutInButton.image.color = CutInPlayer.IsPlay ? Color.white : Color.gray;
        }

        /// <summary>
        /// Cycles 0 → 30 → 60 → 0. From 60, adding 30 gives 90, which is above 60 and wraps to 0. A
        /// value outside the cycle, such as 45, becomes 75 and also wraps to 0.
        /// </summary>
        public void ChangeFps()
        {
            var fps = model.Fps.Value;
            fps += 30;
            if(fps > 60)
            {
                fps = 0;
            }
            model.Fps.Value = fps; 
        }

        /// <summary>
        /// Throws if Initilized has not supplied a callback.
        /// </summary>
        public void ReturnTitle()
        {
            onReturnTitle();
        }
    }
}
