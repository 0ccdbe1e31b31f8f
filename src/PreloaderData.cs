using System.Collections.Generic;
using System.Collections;
using BelmeZa;

public class PreloaderData : UnityEngine.MonoBehaviour
{
	public List<BelmeZa.RData> m_DataToLoad = new List<BelmeZa.RData>();
	
	public virtual List<BelmeZa.RData> GetRDataToLoad()
	{
		// Returns the live list, not a copy.
		return m_DataToLoad;
	}
	
	/// <summary>
	/// Base preload and unload finish at once; subclasses override for real work.
	/// </summary>
	public virtual System.Collections.IEnumerator PreLoad()
	{
		yield break;
	}
	public virtual System.Collections.IEnumerator UnLoad()
	{
		yield break;
	}

	/// <summary>
	/// Runs aRoutine as a coroutine of this object, nested enumerators included.
	/// </summary>
	protected UnityEngine.Coroutine StartCoroutineAdvanced(System.Collections.IEnumerator aRoutine)
	{
		return StartCoroutine(aRoutine);
	}
}
