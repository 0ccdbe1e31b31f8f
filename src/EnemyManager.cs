/*
 * Holds static registries of live enemies and gates plus the current player, so any code can query
 * them without an instance. Registering an object that is already listed does nothing. Each list
 * is created on its first registration, stays null until then, and persists across scene loads
 * because it is static.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AllalorManager]
public class EnemyManager : MonoBehaviour
{
    private static List<BaseAttackableObject> mEnemyList;
    private static List<GameObject> mGateList;

    public static event Action LastEnemyRemoved;
    public static Transform mTemporaryPlayerRef;

    private static PlayerController mPlayer;

    public static GameEnums.Boss CurrentBoss
    {
        get;
        set;
    }

    public static void RegisterEnemy(BaseAttackableObject aEnemy)
    {
        if (mEnemyList == null)
        {
            mEnemyList = new List<BaseAttackableObject>();
        }

        if (mEnemyList.IndexOf(aEnemy) == -1)
        {
            mEnemyList.Add(aEnemy);
        }
    }

    /// <summary>
    /// LastEnemyRemoved fires only when a removal takes the list from non-empty to empty. Removing
    /// an enemy that is not listed, or removing from an already empty list, raises nothing.
    /// </summary>
    public static void UnRegisterEnemy(BaseAttackableObject aEnemy)
    {
        if (mEnemyList != null)
        {
            int _count = mEnemyList.Count;
            mEnemyList.Remove(aEnemy);

            // Must not have been destroyed during scene change
            if (mEnemyList.Count == 0 && _count > 0)
            {
                if (LastEnemyRemoved != null)
                {
                    LastEnemyRemoved();
                }
            }
        }
    }

    public static void RegisterGate(GameObject aGate)
    {
        if (mGateList == null)
        {
            mGateList = new List<GameObject>();
        }

        if (mGateList.IndexOf(aGate) == -1)
        {
            mGateList.Add(aGate);
        }
    }

    public static void UnRegisterGate(GameObject aGate)
    {
        if (mGateList != null)
        {
            mGateList.Remove(aGate);
        }
    }

    /// <summary>
    /// Returns the live list itself, which is null if no gate was ever registered.
    /// </summary>
    public static List<GameObject> GetGateList()
    {
        return mGateList;
    }

    public static int EnemyCount()
    {
        if (mEnemyList != null)
        {
            return mEnemyList.Count;
        }

        return 0;
    }

    public static void SetCurrentPlayer(PlayerController aValue)
    {
        mPlayer = aValue;
    }

    public static PlayerController GetCurrentPlayer()
    {
        return mPlayer;
    }
}
