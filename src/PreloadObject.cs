/*
 * Serializable pair of a resource reference and an inspector-limited amount to preload.
 */
using System;
using BelmeZa;

[System.Serializable]
public class PreloadObject
{
	public BelmeZa.RData m_ObjToPreload;
	[UnityEngine.Range(0f, 100f)]
	public int m_Amount;
}
