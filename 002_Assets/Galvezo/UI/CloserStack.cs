/*
 * Tracks open windows and places two shared closer objects, a translucent one and a transparent
 * one, beneath them in the hierarchy. The list works as a stack whose index 0 is the most recently
 * pushed window, and each entry records which closer its window uses. Push moves the matching
 * closer under the given parent and then raises the window above it. Pop hides or repositions the
 * closers so that each visible one sits under the newest remaining window of its kind.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.UI
{
    internal class CloserStack
    {
        private struct Parameter
        {
            public Window window;
            public bool clear;
        }

        private readonly List<Parameter> stack;
        private readonly GameObject blackCloser;
        private readonly GameObject clearCloser;

        /// <summary>
        /// <para>閉じるボタン群を管理するクラス</para>
        /// <para>Canvasから親までのパス上 かつ Canvasの直下までの多段構造に閉じるボタンを表示する</para>
        /// <para>シーン上にあらかじめ２種類の閉じるボタンを配置しておき、</para>
        /// <para>引数で渡されたトランスフォームに従ってそれらを出すか隠すかを決める</para>
        /// </summary>
        /// <param name="blackCloser">半透明の閉じるボタン</param>
        /// <param name="clearCloser">透明の閉じるボタン</param>
        public CloserStack(GameObject blackCloser, GameObject clearCloser)
        {
            this.blackCloser = blackCloser;
            this.clearCloser = clearCloser;

            // Both closers start hidden and become visible only when UpdateParameter activates
            // one.
            this.blackCloser.SetActive(false);
            this.clearCloser.SetActive(false);

            stack = new List<Parameter>();
        }

        // コントローラを再利用するときに必要
        public void Clear()
        {
            stack.Clear();
            blackCloser.SetActive(false);
            clearCloser.SetActive(false);
        }

        public Window Peek()
        {
            // Returns the most recently pushed window, or null when nothing is open.
            return stack.Any() ? stack.First().window : null;
        }

        public void Push(Transform parent, Window win, bool clear)
        {
            // The closer is moved to the end of the parent's children first, so the window raised
            // to last sibling afterwards is drawn over it.
            UpdateParameter(parent, clear);
            Parameter newItem = new Parameter
            {
                window = win,
                clear = clear
            };
            stack.Insert(0, newItem);
            // 作ったWindowを一番上に表示する
            win.transform.SetAsLastSibling();
        }

        public void Pop(Window win)
        {
            // Popping from an empty stack only hides both closers.
            if (!stack.Any())
            {
                blackCloser.SetActive(false);
                clearCloser.SetActive(false);
                return;
            }

            if (stack.First().window == win)
            {
                GetCloserObject(stack.First().clear).SetActive(false);

                stack.RemoveAt(0);

                if (!stack.Any())
                {
                    blackCloser.SetActive(false);
                    clearCloser.SetActive(false);
                    return;
                }

                Parameter next = stack.First();
                // Places the closer for the new top window at that window's sibling index, so the
                // window ends up just above it.
                UpdateParameter(next.window.transform.parent, next.clear, next.window.transform.GetSiblingIndex());
            }
            else if (stack.Any(x => x.window == win))
            {
                Parameter removeItem = stack.First(x => x.window == win);

                // Removing a window that is not on top leaves the closers alone when the top
                // window uses the same kind of closer, or when a newer window of the removed
                // window's kind exists.
                if (stack.First().clear == removeItem.clear)
                {
                    stack.Remove(removeItem);
                }
                // 先頭ではないなら、はみ出しウィンドウを閉じたときのトランスフォームが同じかどうか調べておかなければならない
                else if (stack.FirstOrDefault(x => x.clear == removeItem.clear).window != removeItem.window)
                {
                    stack.Remove(removeItem);
                }
                // 末尾(ポップアップウィンドウ)を閉じたときは直前(スクロールウィンドウ)のトランスフォームに直す
                else
                {
                    var isBlackOrClear = removeItem.clear;
                    stack.Remove(removeItem);
                    // The removed window was the newest of its kind: hide that closer if no window
                    // of its kind remains, otherwise move it under the next one.
                    if (!stack.Any(x => x.clear == isBlackOrClear))
                    {
                        GetCloserObject(isBlackOrClear).SetActive(false);
                    }
                    else
                    {
                        Parameter next = stack.First(x => x.clear == isBlackOrClear);
                        UpdateParameter(next.window.transform.parent, next.clear, next.window.transform.GetSiblingIndex());
                    }
                }
            }
        }

        private GameObject GetCloserObject(bool clear)
        {
            return clear ? clearCloser : blackCloser;
        }

        private void UpdateParameter(Transform parent, bool clear, int? siblingIndex = null)
        {
            var go = GetCloserObject(clear);
            go.SetActive(true);
            go.transform.SetParent(parent);
            if (siblingIndex == null)
            {
                go.transform.SetAsLastSibling();
            }
            else
            {
                // Walks the parent's children and renumbers them in order, skipping one slot at
                // siblingIndex, where the closer is placed.
                int index = 0;
                foreach (Transform sibling in parent)
                {
                    // 間を開けた位置にすれば、新しく増え余ったスペースにどんどん積んでいけば、回避できる
                    if (index == siblingIndex.Value)
                    {
                        go.transform.SetSiblingIndex(siblingIndex.Value);
                        index++;
                    }
                    sibling.SetSiblingIndex(index);
                    index++;
                }
            }
        }
    }
}
