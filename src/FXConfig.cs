/*
 * Serializable pairing of an RData reference with an integer preload count.
 */
using UnityEngine;
using BelmeZa;
using System;


[Serializable]
public class FXConfig 
{
    public RData m_RData;
    public int m_PreloadCount;
}	
