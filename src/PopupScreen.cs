/*
 * Shows its info object, cast to string, in a label, and hides itself through the ScreenManager
 * when closed.
 */
using BelmeZa;
using UnityEngine;


public class PopupScreen : UIScreen
{
    public UILabel m_TextLabel;

    public override void InitInfos(object a_Infos)
    {
        m_TextLabel.text = (string)a_Infos;
        base.InitInfos(a_Infos);
    }

    protected void OnClickClose()
    {
        ScreenManager.Instance.HideScreen(this);
    }
}
