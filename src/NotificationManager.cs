using BelmeZa;
using System.Collections.Generic;

/// <summary>
/// Shows one label notification at a time on its layer and queues the texts that arrive while one
/// is visible, in arrival order.
/// </summary>
public class NotificationManager : ScreenManagerExtention<NotificationManager>
{
    public RData m_LabelNotification;

    private List<object> m_Queue = new List<object>();
    /// <summary>
    /// Set from the show until the screen is destroyed, since the list is filled only after the
    /// screen finishes loading; a second call in the same frame queues its text.
    /// </summary>
    private bool m_LabelShown;

    public void ShowLabelNotification(string text)
    {
        if (m_ScreensRData.Count == 0 && !m_LabelShown)
        {
            m_LabelShown = true;
            this.ShowScreen(m_LabelNotification, text);
        }
        else
        {
            m_Queue.Add(text);
        }
    }

    protected override void HandleScreenManagerOnScreenDestroyed(RData aData, UIScreen arg1)
    {
        base.HandleScreenManagerOnScreenDestroyed(aData, arg1);
        // Only a screen on this layer being destroyed lets the next queued text be shown.
        if (arg1.m_DefaultLayer == m_ExtentionLayer)
        {
            if (m_ScreensRData.Count == 0)
            {
                m_LabelShown = m_Queue.Count > 0;
                if (m_Queue.Count > 0)
                {
                    this.ShowScreen(m_LabelNotification, m_Queue[0]);
                    m_Queue.RemoveAt(0);
                }
            }
        }
    }
}
