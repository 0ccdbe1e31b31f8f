using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// To call at the end of an animation, create a new animation with a new time Animation
/// </summary>
public class AllalorAnimation : MonoBehaviour 
{
	[System.Serializable]
	public class AllalorSetting
	{
		public string m_NameAnim;
		public AllalorAnimation m_AllalorAnim;
	}

	public Animation m_LocalAnim;
	public List<AllalorSetting> m_SubAnims;

	/// <summary>
	/// Sub-animations still playing; the end callback fires only when this list is empty.
	/// </summary>
	private List<AllalorAnimation> m_AllalorAnimRegistered;
	private Action<AllalorAnimation> m_CallbackEndAnim;

	public void Awake()
	{
		m_AllalorAnimRegistered = new List<AllalorAnimation>();
		if(m_LocalAnim == null)
		{
			m_LocalAnim = GetComponent<Animation>();

			if(m_LocalAnim == null)
			{
				Debug.LogWarning("No Animation on this object.", this);
			}
		}
	}

    /// <summary>
    /// Play Anim and delegate method to callback
    /// </summary>
    /// <param name="a_NameAnimation">NameAnimation.</param>
    /// <param name="a_CallbackEnd">CallbackEnd.</param>
	public void PlayAnim(string a_NameAnimation, Action<AllalorAnimation> a_CallbackEnd)
	{
		if(m_LocalAnim != null)
		{
			if(string.IsNullOrEmpty(a_NameAnimation))
			{
				PlayAnim(a_CallbackEnd);
			}
			else
			{
				m_LocalAnim.Play(a_NameAnimation);
				m_CallbackEndAnim = a_CallbackEnd;	
				// A coroutine started by name can be stopped by name; a second play replaces the
				// watcher of the first.
				StopCoroutine("CheckEndAnimation");
				StartCoroutine("CheckEndAnimation");
			}
		}
	}

	/// <summary>
	/// Play the Anim by unity method default and delegate method to callback
	/// </summary>
	/// <param name="a_CallbackEnd">A callback end.</param>
	public void PlayAnim(Action<AllalorAnimation> a_CallbackEnd)
	{
		if(m_LocalAnim != null)
		{
			m_LocalAnim.Play();
		}
		m_CallbackEndAnim = a_CallbackEnd;
		StopCoroutine("CheckEndAnimation");
		StartCoroutine("CheckEndAnimation");
	}

	/// <summary>
	/// Start the new animation in the list m_SubAnims with the index idicated in a_IndexAnimation
	/// </summary>
	/// <param name="a_IndexAnimation">A index animation.</param>
	private void StartSubAnim(int a_IndexAnimation)
	{
		// An index out of range is ignored; a null m_AllalorAnim inside a valid setting still
		// throws.
		if( a_IndexAnimation >= 0 && a_IndexAnimation < m_SubAnims.Count && m_SubAnims[a_IndexAnimation] != null )
		{
			m_SubAnims[a_IndexAnimation].m_AllalorAnim.PlayAnim(m_SubAnims[a_IndexAnimation].m_NameAnim, CallbackSubAnimation);
			m_AllalorAnimRegistered.Add(m_SubAnims[a_IndexAnimation].m_AllalorAnim);
		}
	}

	/// <summary>
	/// Small loop that waits for the animation to end, then calls back the delegate.
	/// </summary>
	/// <returns>The end animation.</returns>
	private IEnumerator CheckEndAnimation()
	{
		while(m_LocalAnim != null && m_LocalAnim.isPlaying)
			yield return 0;

		// The null argument means that the local animation has ended; no sub-animation is removed.
		CallbackSubAnimation(null);
	}

	private void CallbackSubAnimation(AllalorAnimation a_AllalorSubAnim)
	{
		if(a_AllalorSubAnim != null)
		{
			m_AllalorAnimRegistered.Remove(a_AllalorSubAnim);
		}

		if(m_AllalorAnimRegistered.Count == 0 && m_CallbackEndAnim != null)
		{
			m_CallbackEndAnim(this);
		}
	}
}
