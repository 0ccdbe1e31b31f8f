/*
 * Runs the base preload, then pools each configured object and yields each frame until every
 * request has reported back through a shared callback. UnLoad runs the base unload and then
 * removes the same objects from the pool by prefab name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class PreloadWater04 : PreloaderData
{
    #region Parameters
    public List<PreloadObject> m_ObjectToPool = null;
    #endregion

    #region Private
    private int nbObjLoaded = 0;
    #endregion

    #region Public Methods
    public override System.Collections.IEnumerator PreLoad()
	{
		yield return StartCoroutineAdvanced(base.PreLoad());

        bool preloadFinished = false;

        System.Action<string> onLoadFinished = delegate (string a)
        {
            ++nbObjLoaded;
            // Completion is judged against the list length, so the flag turns true when the
            // callback count equals the number of entries.
            preloadFinished = m_ObjectToPool.Count == nbObjLoaded;
        };

        for (int i = 0; i < m_ObjectToPool.Count; ++i)
        {
            BelmeZa.PoolManager.Instance.AddPrefabToPool(m_ObjectToPool[i].m_ObjToPreload, onLoadFinished, m_ObjectToPool[i].m_Amount);
        }


        // Waits one frame at a time until the last callback sets the flag.
        while (false == preloadFinished)
        {
            yield return null;
        }
    }
    public override System.Collections.IEnumerator UnLoad()
    {
		yield return StartCoroutineAdvanced(base.UnLoad());
		
        for (int i = 0; i < m_ObjectToPool.Count; ++i)
        {
            BelmeZa.PoolManager.Instance.RemovePrefabFromPool(m_ObjectToPool[i].m_ObjToPreload.name, true);
        }
    }
    #endregion
}
