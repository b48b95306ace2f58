/*
 * Keeps one persistent logger that listens to Unity's log stream, forwards errors and exceptions
 * with their stack traces to GLConsole and, while UseOnScreenLog is on, keeps the newest messages
 * in a capped list that OnGUI draws as labels. The static start, stop and toggle calls just flip
 * that flag on the singleton and do nothing before one exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnScreenLogger : MonoBehaviour {

    private static OnScreenLogger s_singleton = null;

    public int loggedCount = 0;
    public int onScreenLogged = 0;

    public bool UseOnScreenLog = true;

    public int ONSCREENSHOWMAX = 20;

    public List<string> m_onScreenLogs = new List<string>();

    void Awake() {
        // A later duplicate removes only this component and returns before subscribing, so each
        // message is handled once.
        if (s_singleton != null) {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        Application.logMessageReceived += this.HandleLog;
        s_singleton = this;
        this.enabled = true;
    }

    public static OnScreenLogger GetSingleton() {
        return s_singleton;
    }

    public static void StartLog() {
        if (s_singleton != null) {
            s_singleton.UseOnScreenLog = true;
        }
    }

    public static void StopLog() {
        if (s_singleton != null) {
            s_singleton.UseOnScreenLog = false;
        }
    }

    public static void ToggleLog() {
        if (s_singleton != null) {
            s_singleton.UseOnScreenLog = !s_singleton.UseOnScreenLog;
        }
    }

    // Use this for initialization
    void Start() {
    }

    void HandleLog(string logString, string stackTrace, LogType type) {
        // Error counting and forwarding happen even when on-screen logging is off.
        if (type == LogType.Error || type == LogType.Exception) {
            loggedCount++;
            GLConsole.Log(logString + "\n" + stackTrace);
        }
        if (UseOnScreenLog) {
            onScreenLogged++;
            m_onScreenLogs.Add(Time.time + " : " + logString);
            // Trims the oldest entries first: with the cap at 20 and 21 entries, RemoveRange(0, 1)
            // drops the first one.
            if (m_onScreenLogs.Count > ONSCREENSHOWMAX) {
                m_onScreenLogs.RemoveRange(0, m_onScreenLogs.Count - ONSCREENSHOWMAX);
            }
        }
    }

    void OnGUI() {
        if (UseOnScreenLog) {
            GUI.skin.label.normal.textColor = new Color(0, 0.5f, 0);
            foreach (string log in m_onScreenLogs) {
                GUILayout.Label(log);
            }
        }
    }
}
