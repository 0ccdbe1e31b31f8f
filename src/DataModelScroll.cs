/*
 * Pairs an RData reference with an untyped info object; the copy constructor shares both
 * references with the source instead of duplicating them.
 */
using UnityEngine;
using BelmeZa;

public class DataModelScroll
{
	public BelmeZa.RData m_PanelScrollRef;
	public object m_InfoModel;

	public DataModelScroll ()
	{
	    m_PanelScrollRef = null;
	    m_InfoModel = null;
	}
	
	public DataModelScroll (RData a_RData, object a_InfoModel)
	{
		m_PanelScrollRef = a_RData;
		m_InfoModel = a_InfoModel;
	}

	public DataModelScroll(DataModelScroll a_DataModelScroll)
	{
	    m_PanelScrollRef = a_DataModelScroll.m_PanelScrollRef;
	    m_InfoModel = a_DataModelScroll.m_InfoModel;
	}
}
