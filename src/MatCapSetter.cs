/*
 * Loads a MatCapMapper resource and assigns its matcap pair to every material on this object and
 * its children. In game the current map's element selects the pair; otherwise the element of this
 * object's hero type does. Refresh re-applies the pair, and nothing is applied if the mapper
 * failed to load.
 */
using UnityEngine;
using BelmeZa;

public class MatCapSetter : MonoBehaviour
{
	private MatCapMapper mMapper;
	private Texture mTransparentMatCap;
	private Texture mOpaqueMatCap;
	
	/* LIFECYCLE */
	void Start ()
	{
		RData lRData = new RData("Prefabs", "MatCapMapper", typeof(MatCapMapper));
		mMapper = lRData.target as MatCapMapper;
		mTransparentMatCap = new Texture();
		mOpaqueMatCap = new Texture();
		
		SetMatCaps();
	}
	
	/* INTERFACE */
	public void Refresh()
	{
		SetMatCaps();
	}

	/* INSTANCE METHODS */
	private void SetMatCaps()
	{
		if(mMapper == null)
		{
			return;
		}
		
		if(MonoSingleton<ApplicationManager>.Instance.m_IsInGame)
		{
			mMapper.GetMatCapsByElement(MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement, out mTransparentMatCap, out mOpaqueMatCap);
		}
		else
		{
			mMapper.GetMatCapsByElement(MonoSingleton<PlayerProfileManager>.Instance.GetHeroElement(GetComponent<ToaFXHandler>().m_HeroType), out mTransparentMatCap, out mOpaqueMatCap);
		}
				
		foreach(Renderer lRenderer in GetComponentsInChildren<Renderer>())
		{
			foreach(Material lMat in lRenderer.materials)
			{
				// Materials whose shader name ends in "_Transparent" get the transparent matcap,
				// and every other material gets the opaque one.
				if(lMat.shader.name.EndsWith("_Transparent"))
				{
					lMat.SetTexture("_MatCap", mTransparentMatCap);
				}
				else
				{
					lMat.SetTexture("_MatCap", mOpaqueMatCap);
				}
			}
		}
	}
}
