/*
 * Once the managers are launched, takes the first scene queued on the ApplicationManager and
 * changes to it without a transition. In a web player it first parses the page URL's query string.
 * When a config parameter is present, it downloads that XML and passes its config/language text to
 * the LocalizationManager before changing screen.
 */
using BelmeZa;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public
class Starter : MonoBehaviour
{
	//	Public properties -------------------------------------
	public RData	m_loc;


	//--------------------------------------------------------------------------------
	//	Methods
	//--------------------------------------------------------------------------------
	//	Public	--------------------------------------------------------------------
	//	Private --------------------------------------------------------------------
	private void
	Start()
	{
		if (ManagerLauncher.Instance.IsInit)
		{
			ManagerLauncher_OnManagersLaunched();
		}
		else
		{
			ManagerLauncher.OnManagersLaunched += ManagerLauncher_OnManagersLaunched;
		}
	}

	//--------------------------------------------------------------------------------
	private void
	OnDestroy()
	{
		ManagerLauncher.OnManagersLaunched -= ManagerLauncher_OnManagersLaunched;
	}

	//--------------------------------------------------------------------------------
	private void
	ManagerLauncher_OnManagersLaunched()
	{
		ManagerLauncher.OnManagersLaunched -= ManagerLauncher_OnManagersLaunched;

		// Reads the first queued scene and then removes it, so each run uses up one entry.
		RData	sceneToLoad	= GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().m_SceneToLoad[0];
		GameObject.Find("ApplicationManager").GetComponent<ApplicationManager>().m_SceneToLoad.RemoveAt(0);


		// Setting this flag makes a later StandaloneStarter handler skip its own level load.
		ApplicationManager.FoooFoooDone = true;

		if(Application.isWebPlayer)
		{
			StartCoroutine(LoadLangConfig(sceneToLoad));
		}
		else
		{
			ScreenManager.Instance.ChangeScreenWithoutTransition(sceneToLoad);
		}
	}
	
	IEnumerator LoadLangConfig(RData aSceneToLoad)
	{	
		Dictionary<string, string> dicQueryString = new Dictionary<string, string>();		
		string absUrl = Application.absoluteURL;		
		// For a query such as config=a.xml&debug, the pieces are config=a.xml and debug. Only
		// pieces containing '=' are stored, so only config is kept. A repeated key keeps its last
		// value, and a value containing '=' keeps only its text before that sign.
		string[] splitAbs = absUrl.Split('?');		
			
		if(splitAbs.Length > 1)		
		{		
			string queryString = splitAbs[1];		
			string[] paramList = queryString.Split('&');		
			for(int i = 0; i < paramList.Length; i++)		
			{		
				string[] split = paramList[i].Split('=');		
				if(split.Length > 1)		
				{		
					dicQueryString[split[0]] = split[1];		
				}		
			}		
				
			if(dicQueryString.ContainsKey("config"))		
			{		
				// The parameter is unescaped before use, so percent-encoded characters in it
				// become plain text.
				string xmlUrl = WWW.UnEscapeURL(dicQueryString["config"]);		
				WWW urlRequest = new WWW(xmlUrl);		
				// The coroutine waits here until the download ends. The screen change below
				// therefore happens only after success or failure is known.
				yield return urlRequest;		
			
				if(urlRequest.error == null)		
				{		
					XmlDocument doc = new XmlDocument();	
					// With no resolver set, the document does not load external DTDs or entities
					// referenced by the fetched XML.
					doc.XmlResolver = null;
					// A text that is not XML, or has no config/language node, leaves the language as
					// it was.
					try
					{
						doc.LoadXml(urlRequest.text);		
					}
					catch (XmlException)
					{
						Debug.Log("XML parse failed for url:" + xmlUrl);
					}
					XmlNode langNode = doc.SelectSingleNode("config/language");
					if (langNode != null)
					{
						string lang = langNode.InnerText;		
						Debug.Log("Setting lang to:" + lang);		
						LocalizationManager.Instance.SetLanguage(lang);		
					}
				}		
				else		
				{		
					Debug.Log("XML fetch failed for url:"+ xmlUrl);		
				}					
			}		
		}
		
		// Reached on every path through the coroutine, including a URL without a query string, a
		// missing config key or a failed fetch.
		ScreenManager.Instance.ChangeScreenWithoutTransition(aSceneToLoad);
	}
	
}
//--------------------------------------------------------------------------------
