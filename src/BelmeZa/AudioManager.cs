using System;
using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Loads the sound banks (AudioController prefabs) under this object and sets the volume of audio
	/// categories.
	/// </summary>
	public class AudioManager : MonoSingleton<AudioManager>
	{
		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Loads the main bank and the additional ones, then calls aOnLoaded with the main bank. With
		/// aLoadAsync each bank loads in a frame of its own.
		/// </summary>
		public void LoadSoundcontroller(RData aMainBank, Action<RData> aOnLoaded, bool aLoadAsync, params RData[] aAdditionalBanks)
		{
			StartCoroutine(LoadBanks(aMainBank, aOnLoaded, aLoadAsync, aAdditionalBanks));
		}

		private IEnumerator LoadBanks(RData aMainBank, Action<RData> aOnLoaded, bool aLoadAsync, RData[] aAdditionalBanks)
		{
			LoadBank(aMainBank);
			foreach (RData lBank in aAdditionalBanks)
			{
				if (aLoadAsync)
				{
					yield return null;
				}
				LoadBank(lBank);
			}
			if (aOnLoaded != null)
			{
				aOnLoaded(aMainBank);
			}
		}

		private void LoadBank(RData aBank)
		{
			GameObject lPrefab = aBank.target as GameObject;
			if (lPrefab == null)
			{
				Debug.LogError("Sound bank " + aBank + " could not be loaded.");
				return;
			}
			GameObject lBank = (GameObject)Instantiate(lPrefab);
			lBank.name = lPrefab.name;
			lBank.transform.SetParent(transform, false);
		}

		public void SetVolumeCategory(string aCategory, float aVolume)
		{
			AudioController.SetCategoryVolume(aCategory, aVolume);
		}

		public float GetVolumeCategory(string aCategory)
		{
			return AudioController.GetCategoryVolume(aCategory);
		}
	}
}
