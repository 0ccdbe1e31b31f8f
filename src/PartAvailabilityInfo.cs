/*
 * Holds three public flags for a part: unlocked, unlockable and seen.
 */
using UnityEngine;

public class PartAvailabilityInfo
{
	public bool mIsUnlocked;
	public bool mIsUnlockable;
	public bool mPartSeen;
}
