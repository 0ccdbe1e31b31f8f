/*
 * Base for singleton managers that show screens on one ScreenManager layer and track the screens
 * they opened. ShowScreen starts a coroutine that waits for ScreenManager to load the screen and
 * then records it. The ScreenManager destroy event removes a screen from the list again, so the
 * list holds the loaded screens of this layer that are still alive. Init subscribes to that event,
 * and OnDestroy hides any screens still tracked and then unsubscribes.
 */
using BelmeZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public abstract class ScreenManagerExtention<T> : MonoSingleton<T> where T : MonoSingleton<T>
{
    public ScreenManager.Layer m_ExtentionLayer;
    public bool m_ForceOneScreenOnLayer = true;
    
    protected List<UIScreen> m_ScreensRData = new List<UIScreen>();

    protected override void Init()
    {
        ScreenManager.OnScreenDestroyed += HandleScreenManagerOnScreenDestroyed;
    }

    protected virtual void HandleScreenManagerOnScreenDestroyed(RData aData, UIScreen arg1)
    {
        if (arg1.m_DefaultLayer == m_ExtentionLayer)
        {
            // The loop runs backwards so that RemoveAt does not skip entries, and it removes every
            // copy of the destroyed screen.
            for (int i = m_ScreensRData.Count - 1; i >= 0; i--)
            {
                if (m_ScreensRData[i] == arg1)
                {
                    m_ScreensRData.RemoveAt(i);
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        if (ScreenManager.IsInstantiate)
        {
            foreach (UIScreen screenRData in m_ScreensRData)
            {
                if (screenRData != null)
                {
                    ScreenManager.Instance.HideScreen(screenRData);
                }
            }
        }
        ScreenManager.OnScreenDestroyed -= HandleScreenManagerOnScreenDestroyed;
        base.OnDestroy();
    }

    protected virtual void ShowScreen(RData popup, object infos)
    {
        this.StartCoroutine(OnScreenLoaded(popup, infos));
    }

    private IEnumerator OnScreenLoaded(RData aPopup, object infos)
    {
        Coroutine<UIScreen> popup = ScreenManager.Instance.ShowAndGetScreen(aPopup, infos, m_ExtentionLayer, 0, m_ForceOneScreenOnLayer);
        // The screen is added only after loading finishes, so a screen whose show has just been
        // requested is not yet counted in m_ScreensRData.
        yield return popup.coroutine;
        UIScreen screen = popup.Value;
        if (screen != null)
        {
            m_ScreensRData.Add(screen);
        }
        else
        {
            Debug.LogError("You can't use a prefab as screen if it does not contains a UIScreen component.");
        }
    }


    public void ShowCustomScreen(RData screenData, object screenInfo)
    {
        this.ShowScreen(screenData, screenInfo);
    }

    public void HideLatestScreen()
    {
        if (m_ScreensRData.Count > 0)
        {
            // The last entry is the screen that finished loading most recently.
            ScreenManager.Instance.HideScreen(m_ScreensRData[m_ScreensRData.Count - 1]);
        }
    }

    public void HideLayer()
    {
        ScreenManager.Instance.HideScreenLayer(m_ExtentionLayer);
    }
}
