// Stand-in for the audio toolkit's AudioObject: one playing sound, by name, with its category and pause state.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
	public string audioID { get; internal set; }
	public string category { get; internal set; }
	public bool IsPaused { get; private set; }
	public float volume { get { return AudioController.GetCategoryVolume(category); } }

	public bool IsPlaying() { return this && !IsPaused; }
	public void Pause() { IsPaused = true; }
	public void Unpause() { IsPaused = false; }
	public void Stop() { DestroyAudioObject(); }
	public void DestroyAudioObject() { if (this) DestroyImmediate(gameObject); }
}
