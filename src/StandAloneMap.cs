/*
 * Runs an arena when the player enters its box trigger. It broadcasts the start, then spawns
 * enemies group by group through its child spawners in turn. Once the field is clear, it plays the
 * win sequence and then either finishes the level or points the compass at the exit. Groups are
 * taken from the front of the list and their wave counts are edited in place, so the lists are
 * drained as the arena runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class ArenaScript : MonoBehaviour
{
    #region PARAMETERS
    public List<EnemyGroupData> m_EnemyGroups = null;
    public float m_SpawnCD = 0.5f;
    public int m_MinEnemyCount = 0;
    public int m_MaxEnemyCount = 0;

    public bool m_IsLastArena = false;
    #endregion

    #region PRIVATE
    private List<EnemySpawner> mSpawnerList = null;
    private int mCurrentSpawnerIdx = 0;
    #endregion

    #region UNITY_FUNCTIONS
    void Start()
    {
        // Only direct children are scanned; a spawner deeper in the hierarchy is not collected.
        mSpawnerList = new List<EnemySpawner>();

        foreach (Transform item in transform)
        {
            EnemySpawner temp = item.gameObject.GetComponent<EnemySpawner>();

            if (null != temp)
            {
                mSpawnerList.Add(temp);
            }
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // Map id 1 also fires the basic-attack tutorial message.
            if(PlayerProfileManager.Instance.m_CurrentMapId ==1)
            {
                Messenger.Broadcast(EventConstants.TUTO_BASIC_ATTACK);
            }

            Messenger.Broadcast(EventConstants.ARENA_BEGIN);

            StartCoroutine(SpawnEnemies());

            CustomAudioManager.Instance.PlaySFX("arena start");

            // The trigger goes once the player enters, so the arena starts at most once.
            Destroy(gameObject.GetComponent<BoxCollider>());
        }
    }
    #endregion

    #region PRIVATE_METHODS
    IEnumerator SpawnEnemies()
    {

        while (m_EnemyGroups.Count > 0)
        {

            int currentEnemyCount = 0;

            // The group total is the sum of its spawn counts; e.g. waves of 3 and 2 give 5 enemies
            // to spawn.
            m_EnemyGroups[0].m_EnemyRDataList.ForEach(x => currentEnemyCount += x.m_SpawnCount);

            List<WaveData> currentEnemyRDataList = m_EnemyGroups[0].m_EnemyRDataList;

            m_EnemyGroups.RemoveAt(0);

            while (currentEnemyCount != 0)
            {
                // At the cap nothing spawns on this tick, but the cooldown still passes before the
                // next check.
                if (EnemyManager.EnemyCount() < m_MaxEnemyCount)
                {
                    // Waves are picked at random, so the order of enemy types varies between runs
                    // while each wave's count is still met.
                    WaveData waveData = currentEnemyRDataList[Random.Range(0, currentEnemyRDataList.Count)];

                    waveData.m_SpawnCount--;

                    if (waveData.m_SpawnCount == 0)
                    {
                        // Emptied waves leave the pick list, so Random.Range only chooses waves
                        // with spawns left.
                        currentEnemyRDataList.Remove(waveData);
                    }

                    RData enemyToSpawn = waveData.m_EnemyRData;

                    mSpawnerList[mCurrentSpawnerIdx].SpawnEnemy(enemyToSpawn);

                    mCurrentSpawnerIdx++;

                    // Cycles the spawners round-robin; e.g. with 3 spawners the indices go 0, 1,
                    // 2, 0.
                    mCurrentSpawnerIdx = mCurrentSpawnerIdx >= mSpawnerList.Count ? 0 : mCurrentSpawnerIdx;

                    // A wave whose count was 0 before this spawn is now -1 and does not reduce the
                    // group total.
                    if (waveData.m_SpawnCount != -1)
                    {
                        --currentEnemyCount;
                    }
                }

                yield return new WaitForSeconds(m_SpawnCD);
            }
        }

        // After the last group, waits for every live enemy to be gone before the win sequence.
        while (EnemyManager.EnemyCount() > 0)
        {
            yield return null;
        }

        yield return StartCoroutine(OnArenaBattleWon());

        if (m_IsLastArena)
        {
            CustomAudioManager.Instance.PlaySFX("level_arena_lastComplete");

            // One second of unscaled time passes before the unlock, so a slowed time scale doesn't
            // stretch it.
            float timeDone = 0;

            while (timeDone < 1)
            {
                timeDone += Time.unscaledDeltaTime;

                yield return null;
            }

            UnlockNextLevel();

            ScreenManager.Instance.ShowScreen(GameEnums.SCREEN.RESULT_SCREEN.ToRData());
            Messenger.Broadcast(EventConstants.ARENA_LEVEL_COMPLETE);
        }
        else
        {
            // Arenas that aren't the last need a NavCompass in the scene.
            NavCompass compass = FindObjectOfType<NavCompass>();
            compass.SetPlayerRef(EnemyManager.GetCurrentPlayer().transform);
            compass.ShowArenaExit();
        }
    }
    private void UnlockNextLevel()
    {
        GameEnums.ELEMENTS element = PlayerProfileManager.Instance.m_CurrentMapElement;
        int currentMapId = PlayerProfileManager.Instance.m_CurrentMapId;

        PlayerProfileManager.Instance.UnlockLevel(element, currentMapId);
    }
    IEnumerator OnArenaBattleWon()
    {
        Camera.main.GetComponent<GameCamera>().GotoCloseUpView(0.5f);

        // Together with the close-up, a 0.1 time scale gives a slow-motion finish.
        TimeScaleManager.Instance.SetTimeScale(0.1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);

        float manualWaitTime = 0f;

        // Counting unscaled time makes the wait last 1.5 real seconds despite the slowdown.
        while (manualWaitTime < 1.5f)
        {
            manualWaitTime += Time.unscaledDeltaTime;

            yield return null;
        }

        TimeScaleManager.Instance.SetTimeScale(1f, GameEnums.TIME_SCALE_SETTER.GAMEPLAY);

        Camera.main.GetComponent<GameCamera>().GotoGameplayView(1.5f);

        CustomAudioManager.Instance.PlaySFX("arena complete");

        // ARENA_WON is sent only after the time scale and camera view are restored.
        Messenger.Broadcast(EventConstants.ARENA_WON);
    }
    #endregion
}

/// <summary>
/// Serializable so lists of waves can be edited in the inspector; each holds one enemy type and how
/// many of it to spawn.
/// </summary>
[System.Serializable]
public class WaveData{
    public RData m_EnemyRData = null;
    public int m_SpawnCount = 0;
}
