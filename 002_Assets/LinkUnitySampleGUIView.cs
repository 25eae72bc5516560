/*
 * Builds and updates the sample's on-screen UI. Tab buttons and log controls are wired from
 * Inspector fields. SwitchTab replaces the buttons in buttonArea by running a tab method, which
 * adds new ones through AddButton. AddLog appends size-limited text to one Text component and
 * schedules a scroll to the newest line.
 */
#pragma warning disable 0649
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LinkUnitySampleGUIView : MonoBehaviour
{
    [SerializeField] Button appTab;
    [SerializeField] Button authTab;
    [SerializeField] Button purchaseTab;

    [SerializeField] RectTransform buttonArea;
    [SerializeField] Text logText;
    [SerializeField] ScrollRect logArea;
    [SerializeField] Button debugModeButton;
    [SerializeField] Button apiModeButton;
    [SerializeField] Button clearLogButton;
    [SerializeField] GameObject buttonPrefab;

    System.Action appTabAction;

    public Button AuthTab => authTab;
    public Button PurchaseTab => purchaseTab;
    public Button DebugModeButton => debugModeButton;
    public Button APIModeButton => apiModeButton;

    void Awake()
    {
        // appTabAction is read when the button is clicked, not now. SetAppTab must run before the
        // first click, or the null action throws.
        appTab.onClick.AddListener(() => { appTabAction(); });
        clearLogButton.onClick.AddListener(() => { logText.text = string.Empty; });
    }

    public void SwitchTab(System.Action tab)
    {
        foreach (Transform child in buttonArea)
        {
            // Destroy takes effect at the end of the frame, so the old buttons still exist while
            // tab() adds the new ones.
            Destroy(child.gameObject);
        }

        tab();
    }

    public void SetAppTab(string name, System.Action action)
    {
        appTab.GetComponentInChildren<Text>().text = name;
        appTabAction = action;
    }

    public void AddButton(string name, System.Action callback)
    {
        var button = Instantiate(buttonPrefab);
        button.SetActive(true);
        button.transform.SetParent(buttonArea, false);
        button.GetComponentInChildren<Text>().text = name;
        button.GetComponent<Button>().onClick.AddListener(() =>
        {
            callback();
        });
    }

    public void AddLog(string message)
    {
        if (message.Length > 1024)
        {
            // Long messages are cut to exactly 1024 characters: 1021 kept plus "...".
            message = message.Substring(0, 1024 - 3) + "...";
        }

        var log = logText.text;
        log += "\n" + message;

        // When the log reaches 65536 characters, the oldest 32768 are dropped. For example, a
        // 65540-character log keeps its last 32772.
        if (log.Length >= 64 * 1024)
        {
            log = log.Substring(32 * 1024);
        }

        logText.text = log;

        // Stopping by name cancels any pending scroll, so a burst of log lines leads to only one
        // scroll.
        StopCoroutine("ScrollLog");
        StartCoroutine("ScrollLog");
    }

    IEnumerator ScrollLog()
    {
        // Waits three frames so the layout can resize to the new text before scrolling. A vertical
        // normalized position of 0 is the bottom.
        yield return null;
        yield return null;
        yield return null;
        logArea.verticalNormalizedPosition = 0;
    }

    public void RefreshFooterButtons(bool debugEnabled, bool logAPIEnabled)
    {
        debugModeButton.GetComponentInChildren<Text>().text = "Debug = " + debugEnabled;
        apiModeButton.GetComponentInChildren<Text>().text = "API = " + logAPIEnabled;
    }
}
