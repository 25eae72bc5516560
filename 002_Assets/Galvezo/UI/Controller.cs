/*
 * Keeps one persistent UI controller that stacks windows on layered canvases, backs them with
 * shared tap-to-close buttons, and routes the Escape key to the top-most window that claims it.
 * Awake builds the layer map, the two closer buttons, the closer stack and the screen-expansion
 * images. Each Title, Lobby or Action scene load then clears windows by create type, rebuilds the
 * prefab list from the common and scene holders, and opens that scene's startup windows. AddWindow
 * pushes onto a layer and optionally onto the closer stack, and every close path pops from both so
 * the two stacks stay in step.
 */
using Galvezo.UI.Dialog;
using Galvezo.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Galvezo.UI
{
    using Scene = UnityEngine.SceneManagement.Scene;
    public class Controller : SingletonMonoBehaviour<Controller>
    {
        /// <summary>
        /// Reference canvas size passed to every LayerCanvas in Awake and exposed as ScreenSize.
        /// </summary>
        [SerializeField]
        private Vector2 canvasScreenSize = new Vector2( 750f, 1334f );
        public Vector2 ScreenSize { get { return canvasScreenSize; } }

        public bool IgnoreBackKey { get; set; }

        /// <summary>
        /// Both events start with an empty handler, so they can be raised without a null check.
        /// </summary>
        public event Action<Window> OnOpenWindow = (a) => { };
        public event Action<WindowType> OnBack = (a) => { };

        private PrefabHolder commonPrefab;
        private List<PrefabHolder.PrefabData> prefabs;
        /// <summary>
        /// Filled in Awake, then rebuilt in descending layer order because OnCloser and OnBackKey
        /// walk it to find the highest layer first.
        /// </summary>
        private Dictionary<Layer, LayerCanvas> layerToParent = new Dictionary<Layer, LayerCanvas>();
        private CloserStack closerStack;
        private static readonly Color CloserDefaultColor = new Color( 0f, 0f, 0f, 0.667f );

        public ServerErrorDialogBuilder ServerErrorDialogBuilder { get; private set; }

        [Space]
        [SerializeField]
        private ScreenExpansion.ExpansionImages titleImages;
        [SerializeField]
        private ScreenExpansion.ExpansionImages lobbyImages;
        [SerializeField]
        private ScreenExpansion.ExpansionImages actionImages;
        [SerializeField]
        private ScreenExpansion.ExpansionImages uiImages;
        private ScreenExpansion screenExpansion;

        protected void Awake()
        {
            // A second copy removes itself, so only the singleton instance subscribes to scene
            // loads and builds the canvases.
            if ( SingletonMonoBehaviour<Controller>.Instance != this ) {
                Destroy( gameObject );
            } else {
                SceneManager.sceneLoaded += OnSceneLoaded;

                commonPrefab = GetComponent<PrefabHolder>();

                // LayerCanvas取得
                List<LayerCanvas> canvasList = transform.GetComponentsInChildren<LayerCanvas>().ToList();
                canvasList.ForEach( (x) => {
                    x.AdjustCanvas( canvasScreenSize );
                    layerToParent[x.Layer] = x;
                    // Only layers whose numeric value is 12 or lower get ApplySafeArea; higher
                    // layers are adjusted but not inset.
                    if ( (int)x.Layer <= 12 ) {
                        x.ApplySafeArea();
                    }
                } );
                // ToDictionary inserts the entries highest layer first, and the later loops rely
                // on that enumeration order.
                layerToParent = layerToParent.OrderByDescending( ( x ) => x.Key )
                    .ToDictionary( ( k ) => k.Key, ( v ) => v.Value );


                // The key is polled every frame while held, and ThrottleFirst lets at most one
                // back action through per 200 ms.
                Observable.EveryUpdate()
                    .Where( _ => Input.GetKey( KeyCode.Escape ) )
                    .ThrottleFirst( TimeSpan.FromMilliseconds( 200 ) )
                    .Subscribe( OnBackKey );


                // 閉じる為のボタン作成
                Button b = CreateCloserButton( layerToParent[Layer.Back].transform, "BlackCloser", CloserDefaultColor );
                // Both closers fill the Back layer; the black one dims what lies behind a window
                // and the clear one only catches taps, chosen per window through the clear flag.
                Button c = CreateCloserButton( layerToParent[Layer.Back].transform, "ClearCloser", Color.clear );
                // Throttling both buttons stops a double tap from closing two windows.
                b.onClick.AsObservable()
                    .ThrottleFirst( TimeSpan.FromMilliseconds( 200 ) )
                    .Subscribe( OnCloser );
                c.onClick.AsObservable()
                    .ThrottleFirst( TimeSpan.FromMilliseconds( 200 ) )
                    .Subscribe( OnCloser );

                closerStack = new CloserStack( b.gameObject, c.gameObject );

                ServerErrorDialogBuilder = new ServerErrorDialogBuilder( this );

                var dic = new Dictionary<string, ScreenExpansion.ExpansionImages>() {
                    { "Title", titleImages },
                    { "Lobby", lobbyImages },
                    { "Action", actionImages },
                    { "UI", uiImages }
                };
                screenExpansion = new ScreenExpansion( layerToParent[Layer.Chat], dic );
            }
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private Button CreateCloserButton( Transform parent, string name, Color color )
        {
            var buttonGO = new GameObject( name, typeof( Image ) );
            buttonGO.transform.SetParent( parent, false );

            var button = buttonGO.AddComponent<Button>();

            button.image.rectTransform.anchorMin = Vector2.zero;
            button.image.rectTransform.anchorMax = Vector2.one;
            button.image.rectTransform.anchoredPosition = Vector2.zero;
            button.transition = Selectable.Transition.None;
            button.image.color = color;
            return button;
        }

        private void OnSceneLoaded( Scene scene, LoadSceneMode mode )
        {
            // Other scenes leave windows, closers and prefabs as they were.
            if ( scene.name == "Title" || scene.name == "Lobby" || scene.name == "Action" ) {
                closerStack.Clear();
                // The Title scene drops DontDestroy windows; Lobby and Action drop
                // DontDestroyInScene ones.
                if ( scene.name == "Title" ) {
                    CloseAll( CreateType.DontDestroy );
                } else {
                    CloseAll( CreateType.DontDestroyInScene );
                }

                // Each of these scenes needs an object named scene name plus "PrefabHolder",
                // otherwise Find returns null and this line throws.
                var sceneHolder = GameObject.Find( scene.name + "PrefabHolder" ).GetComponent<PrefabHolder>();
                // AddWindow searches this list, so windows can be opened only after one of these
                // scenes has loaded.
                prefabs = new List<PrefabHolder.PrefabData>( commonPrefab.prefabs.Concat( sceneHolder.prefabs ) );

                sceneHolder.awakeInstantiate.ForEach( x => AddWindow( NameToLayer( x.key ), x.layer, x.createType, false, false ) );

                UpdateExpansionImage( scene.name );
            }
        }

        private WindowType NameToLayer( string value )
        {
            // Enum.Parse is case-sensitive and throws when the key has no matching WindowType.
            return (WindowType)System.Enum.Parse( typeof( WindowType ), value );
        }

        public IEnumerable<Window> GetCanvasChildren( Layer layer )
        {
            return layerToParent[layer].WindowList;
        }
        public IEnumerable<Window> GetCanvasChildren( Layer layer, CreateType createType )
        {
            return layerToParent[layer].WindowList.Where( ( x ) => x.CurrentCreateType == createType );
        }

        public void UpdateExpansionImage( string key )
        {
            screenExpansion.SetImages( key );
        }

        public void SetActiveExpansionImage(bool active)
        {
            screenExpansion.SetActive(active);
        }

        public T AddWindow<T>( WindowType type, Layer layer, bool useCloser = false ) where T : Window
        {
            // The cast yields null when no window was created and throws if the window is not a T.
            return (T)AddWindow( type, layer, useCloser );
        }

        public T AddWindow<T>( WindowType type, Layer layer, bool useCloser, bool clear ) where T : Window
        {
            return (T)AddWindow( type, layer, CreateType.Normal, useCloser, clear );
        }

        public T AddWindow<T>( WindowType type, Layer layer, CreateType createType ) where T : Window
        {
            return (T)AddWindow( type, layer, createType, false, false );
        }

        public Window AddWindow( WindowType type, Layer layer, bool useCloser = false )
        {
            return AddWindow( type, layer, CreateType.Normal, useCloser, false );
        }

        private Window AddWindow( WindowType type, Layer layer, CreateType createType, bool useCloser, bool clear)
        {
            Window currentWindow = layerToParent[layer].Peek();
            // Reopening the type already on top returns that window, except dialogs, which may
            // stack.
            if ( currentWindow != null && currentWindow.WindowType == type
                && currentWindow.WindowType != WindowType.Dialog ) {
                // 現在表示しているものと一緒の場合は新たに表示しない
                return currentWindow;
            }

            // The first entry with a matching key wins, so a scene prefab cannot override a common
            // one with the same key.
            Window prefab = prefabs.FirstOrDefault( x => x.key == type.ToString() ).prefab;
            if ( prefab == null ) {
                Debug.LogWarningFormat( "Prefab KeyNotFound : {0}", type.ToString() );
                return null;
            }

            var newWindow = Instantiate( prefab, layerToParent[layer].Content, false );
            newWindow.transform.localScale = Vector3.one;
            // Hands the window its type, layer, create type and a close callback so it can close
            // itself through this controller.
            newWindow.Initialize( type, layer, createType, CloseWindow );

            layerToParent[layer].Push( newWindow );

            OnOpenWindow( newWindow );

            if ( useCloser ) {
                // Pushed after the layer stack so the closer sits under the newest window on its
                // parent.
                closerStack.Push( newWindow.transform.parent, newWindow, clear );
            }
            return newWindow;
        }

        public void CloseWindow( Layer layer )
        {
            // Closes whatever is on top of the layer, whichever window that is.
            var win = layerToParent[layer].Peek();
            CloseWindow( layer, win );
        }

        private void CloseWindow( Layer layer, Window win )
        {
            // Pops from the layer stack and the closer stack so no closer is left pointing at a
            // closed window.
            layerToParent[layer].Pop( win, CreateType.Normal );
            closerStack.Pop( win );
        }

        public void CloseAll( Layer layer )
        {
            // Only Normal windows are removed; DontDestroy types survive until a matching scene
            // load clears them.
            var clearedWindow = layerToParent[layer].Clear( CreateType.Normal );
            foreach ( var win in clearedWindow ) {
                closerStack.Pop( win );
            }
        }

        private void CloseAll( CreateType type )
        {
            foreach ( var layerToCanvas in layerToParent.Values ) {
                var clearedWindow = layerToCanvas.Clear( type );
                foreach ( var win in clearedWindow ) {
                    closerStack.Pop( win );
                }
            }
        }

        private void OnCloser( Unit a )
        {
            // A closer tap acts only when its window is also the top window of some layer;
            // otherwise it is ignored.
            var topWindow = closerStack.Peek();
            if ( topWindow == null ) {
                return;
            }
            foreach ( var pair in layerToParent ) {
                var win = pair.Value.Peek();
                if ( win == topWindow ) {
                    topWindow.OnTapCloser();
                    return;
                }
            }
        }

        private void OnBackKey( long a = 0 )
        {
            if ( IgnoreBackKey ) {
                return;
            }
            // Layers are checked highest first; the first top window whose OnBackKey returns true
            // consumes the press and its type is reported.
            foreach ( var pair in layerToParent ) {
                var win = pair.Value.Peek();
                if ( win != null && win.OnBackKey() ) {
                    OnBack( win.WindowType );
                    return;
                }
            }
            // Unknown is raised when no window handled the key, so listeners can run a default
            // back action.
            OnBack( WindowType.Unknown );
        }
    }
}
