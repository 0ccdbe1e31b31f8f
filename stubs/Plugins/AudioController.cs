// Stand-in for the audio toolkit's AudioController: a sound bank object that plays sounds and music by name as AudioObjects (no audio device), with category volumes.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	private static readonly List<AudioController> s_Controllers = new List<AudioController>();
	private static readonly Dictionary<string, float> s_CategoryVolumes = new Dictionary<string, float>();
	private static AudioObject s_CurrentMusic;

	/// <summary>The category of what this bank plays.</summary>
	public string m_Category;
	/// <summary>True for the bank that plays music.</summary>
	public bool m_PlaysMusic;

	private void Awake() { s_Controllers.Add(this); }
	private void OnDestroy() { s_Controllers.Remove(this); }

	private static AudioController Bank(bool aMusic)
	{
		AudioController lFound = s_Controllers.Find(c => c.m_PlaysMusic == aMusic);
		return lFound != null ? lFound : (s_Controllers.Count > 0 ? s_Controllers[0] : null);
	}

	public static AudioObject Play(string aAudioID)
	{
		AudioController lBank = Bank(false);
		return lBank == null ? null : lBank.Spawn(aAudioID);
	}

	public static AudioObject PlayMusic(string aAudioID)
	{
		AudioController lBank = Bank(true);
		if (lBank == null) return null;
		if (s_CurrentMusic != null) s_CurrentMusic.DestroyAudioObject();
		s_CurrentMusic = lBank.Spawn(aAudioID);
		return s_CurrentMusic;
	}

	public static AudioObject PlayMusic(string aAudioID, Vector3 aPosition)
	{
		AudioObject lObject = PlayMusic(aAudioID);
		if (lObject != null) lObject.transform.position = aPosition;
		return lObject;
	}

	public static AudioObject GetCurrentMusic() { return s_CurrentMusic; }

	public static void SetCategoryVolume(string aCategory, float aVolume) { s_CategoryVolumes[aCategory] = aVolume; }

	public static float GetCategoryVolume(string aCategory)
	{
		float lVolume;
		return s_CategoryVolumes.TryGetValue(aCategory, out lVolume) ? lVolume : 1f;
	}

	/// <summary>
	/// Unlike the audio toolkit, which plays the sound, this only makes a named child object and
	/// logs it; nothing is heard.
	/// </summary>
	private AudioObject Spawn(string aAudioID)
	{
		GameObject lGo = new GameObject("AudioObject:" + aAudioID);
		lGo.transform.SetParent(transform, false);
		AudioObject lObject = lGo.AddComponent<AudioObject>();
		lObject.audioID = aAudioID;
		lObject.category = m_Category;
		Debug.Log("[Audio] play " + aAudioID);
		return lObject;
	}
}
