// Stands in for the QuateMex SDK core: LinkSystem, the SDK's entry (config, initialization, debug switches and log).
using System;
using System.Collections.Generic;
using QuateMex.Impl;
using UnityEngine;

namespace QuateMex
{
    public static class LinkSystem
    {
        // この SDK のメジャーバージョン（QuateMexSDK_v4）
        public const string LinkSDKVersion = "4";

        private static readonly List<Action<string>> logListeners = new List<Action<string>>();

        public static bool DebugEnabled { get; set; }

        public static bool LogAPIEnabled { get; set; }

        public static LinkConfig Config { get; private set; }

        /// <summary>
        /// 設定を受け取り SDK を初期化する。再度呼ぶと新しい設定で作り直す（端末側のブリッジはそのまま）。
        /// </summary>
        public static void Initialize(LinkConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            Config = config;
            LinkWrapper.Initialize(config);
        }

        public static void Log(string message)
        {
            if (DebugEnabled)
            {
                Debug.Log("[LINK] " + message);
            }
        }

        /// <summary>
        /// ネイティブ側のログを受け取るリスナーを登録する。
        /// </summary>
        public static void AddLogListener(Action<string> listener)
        {
            lock (logListeners)
            {
                logListeners.Add(listener);
            }
        }

        public static void InvokeLogListeners(string message)
        {
            Action<string>[] listeners;
            lock (logListeners)
            {
                listeners = logListeners.ToArray();
            }
            foreach (var listener in listeners)
            {
                listener(message);
            }
        }
    }
}
