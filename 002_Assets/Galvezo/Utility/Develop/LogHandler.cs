/*
 * Development component that captures Unity log messages and shows each on the overlay for about
 * three seconds. ReceiveLogMessage queues entries in arrival order, Update drops those older than
 * three seconds from the front, and GenerateLogMessageString joins what remains with color tags by
 * log type. OnScreenTextRenderer adds this component to its own GameObject at Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Galvezo.Utility.Develop
{
    public class LogHandler : MonoBehaviour
    {
        private struct Log
        {
            public LogType Type;
            public string Text;
            /// <summary>
            /// Stamped with Time.time, which is scaled game time, so while Time.timeScale is 0
            /// entries do not age.
            /// </summary>
            public float OutputtedTime;
        }

        /// <summary>
        /// デバッグログストリング生成メソッド
        /// </summary>
        private static System.Func<string, string, string> dlh;

        /// <summary>
        /// ログメッセージ
        /// </summary>
        private Queue<Log> logQueue = new Queue<Log>();

        /// <summary>
        /// Warningログ、Infoログを表示しない
        /// </summary>
        public static bool FilterLogType
        {
            get;
            set;
        }

        // Use this for initialization
        void Start()
        {
            Application.logMessageReceived += ReceiveLogMessage;
            // Like the other overlay components, Start requires OnScreenTextRenderer.Instance to
            // be set.
            OnScreenTextRenderer.Instance.GenerateOnScreenText += GenerateLogMessageString;
        }

        void Update()
        {
            // Entries are queued in time order, so removal can stop at the first one younger than
            // three seconds.
            while (this.logQueue.Any() && this.logQueue.Peek().OutputtedTime + 3f < Time.time)
            {
                this.logQueue.Dequeue();
            }
        }

        void OnDestroy()
        {
            Application.logMessageReceived -= ReceiveLogMessage;

            OnScreenTextRenderer instance = OnScreenTextRenderer.Instance;
            if (instance != null)
            {
                instance.GenerateOnScreenText -= GenerateLogMessageString;
            }
        }

        private string GenerateLogMessageString()
        {
            // Aggregate throws on an empty sequence, hence the Any check; entries are separated by
            // a blank line.
            return this.logQueue.Any() ? this.logQueue.Select(x => this.DecorateColorTag(string.Format("[{0}] {1}", x.Type, x.Text), x.Type)).Aggregate((total, next) => total + "\n\n" + next) : string.Empty;
        }

        private string DecorateColorTag(string text, LogType type)
        {
            string logFormat = "<color={0}>{1}</color>";

            switch (type)
            {
                case LogType.Log:
                    {
                        return string.Format(logFormat, "white", text);
                    }

                case LogType.Warning:
                    {
                        return string.Format(logFormat, "yellow", text);
                    }

                // Errors, exceptions and failed asserts share red.
                case LogType.Error:
                case LogType.Exception:
                case LogType.Assert:
                    {
                        return string.Format(logFormat, "red", text);
                    }
                default:
                    {
                        return string.Format(logFormat, "white", text);
                    }
            }
        }

        private void ReceiveLogMessage(string condition, string stackTrace, LogType type)
        {
            // When the filter is on, only LogType.Log entries are dropped; warnings, errors,
            // exceptions and asserts still get queued.
            if (FilterLogType == true &&
                type == LogType.Log)
            {
                return;
            }

            // Only the message is kept; the stack trace is discarded.
            Log log = new Log()
            {
                Type = type,
                Text = condition,
                OutputtedTime = Time.time
            };

            this.logQueue.Enqueue(log);
        }
    }
}
