/*
 * Opens popups on this manager's layer through the inherited ShowScreen coroutine. Info, error and
 * loading popups receive the text alone, and a confirmation popup receives a callback with its
 * text.
 */
using BelmeZa;
using System;
public class PopupManager : ScreenManagerExtention<PopupManager>
{
    public RData m_InfoPopup;
    public RData m_ErrorPopup;
    public RData m_LoadingPopup;
    public RData m_ConfirmationPopup;

    public void ShowInfoPopup(string text)
    {
        this.ShowScreen(m_InfoPopup, text);
    }

    public void ShowErrorPopup(string text)
    {
        this.ShowScreen(m_ErrorPopup, text);
    }

    public void ShowLoadingPopup(string text)
    {
        this.ShowScreen(m_LoadingPopup, text);
    }

    public void ShowConfirmationPopup(string text, Action<bool> callback)
    {
        // The confirmation screen gets an object array holding the callback first and the text
        // second, so that screen must read them in this order.
        object[] objects = new object[] { callback, text };
        this.ShowScreen(m_ConfirmationPopup, objects);
    }

    public void ShowCustomPopup(RData popupData, object screenInfo)
    {
        this.ShowScreen(popupData, screenInfo);
    }
}
