/*
 * Locks a boss health bar while the boss shield is up. The shield-up event plays the animator's
 * Lock trigger and starts a coroutine that copies the enemy count into a label each frame. The
 * shield-down event plays Unlock and stops that coroutine. OnDisable drops both subscriptions and
 * stops all coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossHealthBar : MonoBehaviour
{
    public UILabel m_EnemyCountLabel;
    
    void Awake()
    {
        // Removing before adding keeps a single subscription per handler. Awake and OnEnable both
        // run this sequence and would otherwise register each handler twice.
        BelmeZa.Messenger.RemoveListener(EventConstants.BOSS_SHIELD_UP, LockHealthBar);
        BelmeZa.Messenger.RemoveListener(EventConstants.BOSS_SHIELD_DOWN, UnlockHealthBar);
        BelmeZa.Messenger.AddListener(EventConstants.BOSS_SHIELD_UP, LockHealthBar);
        BelmeZa.Messenger.AddListener(EventConstants.BOSS_SHIELD_DOWN, UnlockHealthBar);
    }


    void OnEnable()
    {
        BelmeZa.Messenger.RemoveListener(EventConstants.BOSS_SHIELD_UP, LockHealthBar);
        BelmeZa.Messenger.RemoveListener(EventConstants.BOSS_SHIELD_DOWN, UnlockHealthBar);
        BelmeZa.Messenger.AddListener(EventConstants.BOSS_SHIELD_UP, LockHealthBar);
        BelmeZa.Messenger.AddListener(EventConstants.BOSS_SHIELD_DOWN, UnlockHealthBar);
    }

    void OnDisable()
    {
        BelmeZa.Messenger.RemoveListener(EventConstants.BOSS_SHIELD_UP, LockHealthBar);
        BelmeZa.Messenger.RemoveListener(EventConstants.BOSS_SHIELD_DOWN, UnlockHealthBar);
        StopAllCoroutines();
    }
    
    void Destroy()
    {
        BelmeZa.Messenger.RemoveListener(EventConstants.BOSS_SHIELD_UP, LockHealthBar);
        BelmeZa.Messenger.RemoveListener(EventConstants.BOSS_SHIELD_DOWN, UnlockHealthBar);
    }
    
    void LockHealthBar()
    {
        GetComponent<Animator>().SetTrigger("Lock");
        // Started by name so that UnlockHealthBar can stop it with the matching string overload.
        StartCoroutine("RefreshEnemyCount");
    }

    void UnlockHealthBar()
    {
        GetComponent<Animator>().SetTrigger("Unlock");
        StopCoroutine("RefreshEnemyCount");
    }

    IEnumerator RefreshEnemyCount()
    {
        int displayedEnemyCount = 0;
        while (true)
        {
            int currentCount = EnemyManager.EnemyCount();
            // Writes the label only when the count changes. Because the tracked value starts at 0,
            // a count of 0 leaves the label as it was.
            if (displayedEnemyCount != currentCount)
            {
                displayedEnemyCount = currentCount;
                m_EnemyCountLabel.text = displayedEnemyCount.ToString();
            }
            yield return null;
        }
    }
}
