/*
 * Copies Unity's error and exception log messages, with their stack traces, into a sample GUI
 * view. It subscribes to the log event while enabled and unsubscribes when disabled.
 */
using UnityEngine;
using QuateMex;

public class UnhandledLogController : MonoBehaviour {
    [SerializeField] LinkUnitySampleGUIView view = null;

    void OnEnable()
    {
        Application.logMessageReceived += OnUnityLogMessage;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= OnUnityLogMessage;
    }

    void OnUnityLogMessage(string condition, string stackTrace, LogType type)
    {
        // Only Error and Exception entries are forwarded, message first and then stack trace;
        // warnings, asserts and plain logs are ignored.
        switch (type) {
            case LogType.Error:
            case LogType.Exception:
                this.view.AddLog(condition);
                this.view.AddLog(stackTrace);
                break;
        }
    }

}
