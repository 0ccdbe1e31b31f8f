/*
 * Serializable record pairing an ESpiderFX value with an RData and a preload count.
 */
using UnityEngine;

using BelmeZa;

[System.Serializable]
public class SpiderFXData
{
	public RData m_RData;
	public FXManager.ESpiderFX m_SpiderFX;
	public int m_PreloadCount = 5;
}
