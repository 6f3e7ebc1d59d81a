/*
 * Collects every log message while enabled and, when Log is set, draws them all in one scrolling
 * label.
 */
using UnityEngine;
 
public class OutlogOwn : MonoBehaviour
{
    private string m_logs = "";
    public bool Log=false;
    private Vector2 m_scroll = new Vector2();
 
    void OnEnable() { Application.RegisterLogCallback(HandleLog); }
    /// <summary>
    /// Passing null removes the handler.
    /// </summary>
    void OnDisable() { Application.RegisterLogCallback(null); }
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Only the message text is kept; the stack trace and type are dropped.
        m_logs = m_logs + logString + "\n";
    }
    private void OnGUI()
    {
        if (Log==false)
        {
            return;
        }
        // The returned position is stored so scrolling persists between OnGUI calls.
        m_scroll=GUILayout.BeginScrollView(m_scroll);
        GUILayout.Label(m_logs);
        GUILayout.EndScrollView();
    }
}
