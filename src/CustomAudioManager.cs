/*
 * Lets callers request music and sound effects by name once the sound bank has loaded. Start asks
 * the audio manager to load the music and SFX controller prefabs. CallbackBankLoaded then sets the
 * flag that every play method checks first. Until that callback arrives, requests are dropped
 * without any sound.
 */
using BelmeZa;
using UnityEngine;

[AllalorManager]
public class CustomAudioManager : MonoSingleton<CustomAudioManager>
{   
    #region Class methods
    public enum SoundPrefab
    {
        [ERData("Audio", "AudioControllerMusic", typeof(GameObject))]
        AudioControllerMusic = 1,
        [ERData("Audio", "AudioControllerSFX", typeof(GameObject))]
        AudioControllerSFX = 2
    }

    private int mNbSoundLoaded;
    private bool mBankIsLoaded;
    /// <summary>
    /// Starts empty so the Length checks work before any track has been set.
    /// </summary>
    private string mMusicToPlay = string.Empty;

    #endregion

    #region Class matters

    private void Start()
    {
        // Load audio bank
        AudioManager.Instance.LoadSoundcontroller(SoundPrefab.AudioControllerMusic.ToRData(), CallbackBankLoaded, false, SoundPrefab.AudioControllerSFX.ToRData());
    }

    protected override void Init()
    {
		// Do nothing because of DoNotDestroyOnLoad
	}

	public void CallbackBankLoaded(RData aBankName)
    {
        mBankIsLoaded = true;
    }

    public void PlayMusic(string aMusicToPlay)
    {
        mMusicToPlay = aMusicToPlay;
        PlayMusic();
    }

    public void PlayMusic(string aMusicToPlay, Vector3 aPosition)
    {
        mMusicToPlay = aMusicToPlay;
        if (mBankIsLoaded && mMusicToPlay.Length > 0)
        {
            AudioController.PlayMusic(mMusicToPlay, aPosition);
        }
    }

    /// <summary>
    /// The stored name only gates playback; the track comes from game state. In a game it is
    /// level_boss in the Ruined City region and level_music in other regions; outside a game it is
    /// menu_music.
    /// </summary>
    public void PlayMusic()
    {
        if (mBankIsLoaded && mMusicToPlay.Length > 0)
        {
            AudioObject musicObject;

            if (MonoSingleton<ApplicationManager>.Instance.m_IsInGame)
            {
                if (MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapElement == GameEnums.ELEMENTS.RUINED_CITY)
                {
                    musicObject = AudioController.PlayMusic("level_boss");
                }
                else
                {
                    musicObject = AudioController.PlayMusic("level_music");
                }
            }
            else
            {
                musicObject = AudioController.PlayMusic("menu_music");
            }
        }
    }

    /// <summary>
    /// Returns the played AudioObject, or null while the bank is unloaded or the name is empty, so
    /// callers must handle null.
    /// </summary>
    public AudioObject PlaySFX(string aSFXToPlay, Transform aParent = null, Vector3 aPosition = default(Vector3), float aDelay = 0.0f)
    {
        if (mBankIsLoaded && aSFXToPlay.Length > 0)
        {
            return AudioController.Play(aSFXToPlay);
        }
        return null;
    }

    #endregion
}
