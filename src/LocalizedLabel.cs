/*
 * At Start, sets the UILabel's text once to the string looked up by m_Text_ID.
 */
using UnityEngine;
using BelmeZa;

public class LocalizedLabel : MonoBehaviour {
	
	public string m_Text_ID;

    void Start () {
        gameObject.GetComponent<UILabel>().text = MonoSingleton<LocalizationManager>.Instance.GetString(m_Text_ID);
    }
}
