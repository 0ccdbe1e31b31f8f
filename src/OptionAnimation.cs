/*
 * Serializable data for a sprite animation: an options object holds loop, play mode and FPS
 * settings plus an ordered list of frames, and each frame names a sprite, has a quantity that
 * defaults to 1, and lists per-index entries whose events pair a Unity object with a method name
 * string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]  
public class OptionAnimation
{
	public enum TypePlayAnimation{Normal, Pingpong, Reverse}
	
	[SerializeField]
	public bool							m_Loop;
	public bool							m_IsDefaultAnim;
	public TypePlayAnimation			m_TypeAnime;
	public int							m_FPS = 30;
	public List<FrameInfo>				m_SpriteNames;
	
	public OptionAnimation()
	{
		m_FPS = 30;
		m_Loop = false; 
		m_TypeAnime = TypePlayAnimation.Normal;
		m_SpriteNames  = new List<FrameInfo>();
	}
}

[Serializable]  
public class FrameInfo
{	
	public string			m_NameFrame = string.Empty;
	public int				m_QtyFrame = 1;
	public List<SpriteInfo> m_SpriteEvents;
	
	public FrameInfo()
	{
		m_NameFrame = string.Empty;
		m_QtyFrame = 1;
		m_SpriteEvents = new List<SpriteInfo>();
	}
}


[Serializable]  
public class SpriteInfo
{
	public int 				m_IndexFrame;
	public List<EventInfo> 	m_Events;
	public SpriteInfo()
	{
		m_IndexFrame = 0;
		m_Events = new List<EventInfo>();
	}
	/// <summary>
	/// Copies the index but assigns the same event list, so both instances share one list and edits
	/// through either show in both.
	/// </summary>
	public SpriteInfo(SpriteInfo a_SpriteInfo)
	{
		m_IndexFrame = a_SpriteInfo.m_IndexFrame;
		m_Events = a_SpriteInfo.m_Events;
	}
	/// <summary>
	/// Stores the given list reference as is, so passing null leaves m_Events null.
	/// </summary>
	public SpriteInfo(int a_Index, List<EventInfo> a_ListInfo)
	{
		m_IndexFrame = a_Index;
		m_Events = a_ListInfo;
	}
}

[Serializable]  
public class EventInfo
{
	public UnityEngine.Object    m_ScriptEvent;
	public string 		   	     m_CallMethod = string.Empty;
	public EventInfo()
	{
		m_ScriptEvent = null;
		m_CallMethod = string.Empty;
	}
	public EventInfo(UnityEngine.Object a_ScriptEvent, string a_CallMethod)
	{
		m_ScriptEvent = a_ScriptEvent;
		m_CallMethod = a_CallMethod;
	}
	/// <summary>
	/// Copies both fields; the referenced Unity object itself is shared, not duplicated.
	/// </summary>
	public EventInfo(EventInfo a_EventInfo)
	{
		m_ScriptEvent = a_EventInfo.m_ScriptEvent;
		m_CallMethod = a_EventInfo.m_CallMethod;
	}
}
