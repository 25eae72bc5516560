/*
 * Wraps the SmartBeat SDK. Initialized either turns the SDK on with an API key or disables this
 * component. Enqueue runs coroutines on the main thread: calls made on the main thread start the
 * coroutine at once, and calls from other threads are queued and started by the next Update.
 */
using SmartBeat;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Galvezo.Utility
{
    /// <summary>
    /// SmartBeatHandler 初期化とかログ出力周りの処理を行っているクラス
    /// </summary>
    public class SmartBeatHandler : SingletonMonoBehaviour<SmartBeatHandler>
    {
        Thread mMainThread;

        void Awake()
        {
            // 複数起動を抑制するためいずれかのシーンで SmartBeatHandler を生成しそのままにしていると
            // 固有のシーンに残されたままになり次のシーンにいかないので自分自身を削除する
            if (SmartBeatHandler.Instance != this)
            {
                // Destroys the whole GameObject of an extra copy. When the Instance getter itself
                // creates this component, Awake runs inside AddComponent and the nested lookup
                // returns this same object, so that one is kept.
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
        }

        public void Initialized(bool enabled, string apiKey)
        {
            if (!enabled)
            {
                // A disabled component no longer receives Update, and DoEnqueue drops every later
                // request.
                this.enabled = false;
                return;
            }

            // 初期化
            SmartBeat.SmartBeat.init(apiKey, /* enableStackTrace */ true);

            // ログ設定
            SmartBeat.SmartBeat.enableLog();

            // スレッドID記録
            mMainThread = System.Threading.Thread.CurrentThread;
        }

        public void SetUserId(string userId)
        {
            SmartBeat.SmartBeat.setUserId(userId);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            SmartBeat.SmartBeat.onPause(pauseStatus);
        }

        // メインスレッドで実行するため Update で処理
        public void Update()
        {
            lock (mExecutionQueue)
            {
                while (mExecutionQueue.Count > 0)
                {
                    // キューに溜まっている処理を実行
                    mExecutionQueue.Dequeue()();
                }
            }
        }

        // 実行キュー
        static readonly Queue<Action> mExecutionQueue = new Queue<Action>();

        public static void Enqueue(System.Collections.IEnumerator action)
        {
            if (Instance != null)
            {
                Instance.DoEnqueue(action);
            }
        }

        // IEnumerator を実行キューに追加する
        // スレッドによってキューの渡し方を変える
        void DoEnqueue(System.Collections.IEnumerator action)
        {
            if (!this.enabled)
            {
                return;
            }

            // mMainThread is set only by Initialized, so before that call every request goes
            // through the queue and waits for Update.
            if (System.Threading.Thread.CurrentThread == mMainThread)
            {
                StartCoroutine(action);
            }
            else
            {
                lock (mExecutionQueue)
                {
                    // メインスレッドに実行処理を移譲
                    mExecutionQueue.Enqueue(() => StartCoroutine(action));
                }
            }
        }
    }
}
