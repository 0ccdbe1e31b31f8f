/*
 * Shows a ground-level compass under the player, with an arrow pointing at the nearest arena gate.
 * It hides again once the player is within 5 units of that gate or a KILL_COMPASS message arrives.
 * Hiding moves the object to 1,000,000 on each axis instead of deactivating it. SetPlayerRef must
 * be called before ShowArenaExit, because both coroutines started there rely on the player
 * reference and on the child parts found in Start. StopShowing ends both coroutines and drops the
 * message listener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class NavCompass : MonoBehaviour
{
    private Transform mRotatingRunes;
    private Transform mHand;

    public Transform mPlayerRef;

    // Use this for initialization
    void Start()
    {
        // Both children must exist under these exact names, since the coroutines use them without
        // a null check.
        mRotatingRunes = transform.Find("Compass_PartB");
        mHand = transform.Find("Compass_Arrow");

        transform.position = new Vector3(1000000, 1000000, 1000000);
    }

    public void SetPlayerRef(Transform aPlayerRef)
    {
        Messenger.AddListener(EventConstants.KILL_COMPASS, OnKillCompass);
        mPlayerRef = aPlayerRef;
    }
    public void ShowArenaExit()
    {
        // The alpha tween loops with no exit of its own, so both coroutines run until StopShowing
        // stops all coroutines.
        StartCoroutine("ShowNextGate");
        StartCoroutine("TweenHandAlpha");
    }
    IEnumerator ShowNextGate()
    {
        // With no gates, only this coroutine ends; the compass stays parked and the alpha tween
        // keeps running.
        if (EnemyManager.GetGateList().Count <= 0)
            yield break;

        List<GameObject> tempList = EnemyManager.GetGateList();
        Vector3 targetGatepos = Vector3.zero;
        float currentDist = 100000;

        // A linear scan picks the gate nearest the player at this moment; the target is fixed
        // afterwards and is not re-evaluated as the player moves.
        for (int i = 0; i < tempList.Count; ++i)
        {
            if (i == 0)
            {
                targetGatepos = tempList[0].transform.position;
                currentDist = Vector3.Distance(mPlayerRef.position, targetGatepos);
            }
            else
            {
                Vector3 tempPos = tempList[i].transform.position;
                float tempdist = Vector3.Distance(mPlayerRef.position, tempPos);
                if (tempdist < currentDist)
                {
                    currentDist = tempdist;
                    targetGatepos = tempPos;
                }
            }
        }

        // Gate and compass are flattened to height 0.2, but the loop measures from the player's
        // real position, so any height difference counts toward the 5-unit threshold.
        targetGatepos.y = 0.2f;
        while (Vector3.Distance(mPlayerRef.position, targetGatepos) > 5)
        {
            Vector3 targetPos = mPlayerRef.position;
            targetPos.y = 0.2f;
            transform.position = targetPos;
            mHand.LookAt(targetGatepos, Vector3.up);
            // After LookAt, these two extra -90 degree turns offset the arrow model's orientation
            // from LookAt's forward axis.
            mHand.Rotate(Vector3.up, -90);
            mHand.Rotate(-90, 0, 0);
            yield return null;
        }
        StopShowing();
    }
    IEnumerator TweenHandAlpha()
    {
        // Reading renderer.material gives this renderer its own material instance, so the tint
        // changes affect only this arrow.
        Color color = mHand.renderer.material.GetColor("_TintColor");
        color.a = 1;
        mHand.renderer.material.SetColor("_TintColor", color);

        float maxTime = 0.4f;

        // timeDone swings between 0 and 0.4 using unscaled time, so the pulse ignores the time
        // scale. Lerp clamps, so alpha stays full from 0.25 to 0.4; e.g. timeDone 0.125 gives 0.35
        // + 0.65 * 0.5 = 0.675.
        float fullAlphaTime = 0.25f;

        float timeDone = maxTime;

        bool goingUp = false;

        while (true)
        {
            // The runes turn 0.1 degrees per frame, so their spin speed follows the frame rate.
            mRotatingRunes.transform.Rotate(0, 0, 0.1f);

            if (goingUp)
            {
                if (timeDone >= maxTime)
                {
                    goingUp = false;
                }
                else
                {
                    timeDone += Time.unscaledDeltaTime;
                }
            }
            else
            {
                if (timeDone <= 0)
                {
                    goingUp = true;
                }
                else
                {
                    timeDone -= Time.unscaledDeltaTime;
                }
            }


            color.a = Mathf.Lerp(0.35f, 1, timeDone / fullAlphaTime);
            mHand.renderer.material.SetColor("_TintColor", color);

            yield return null;
        }
    }
    private void OnKillCompass()
    {
        StopShowing();
    }
    public void StopShowing()
    {
        Messenger.RemoveListener(EventConstants.KILL_COMPASS, OnKillCompass);
        StopAllCoroutines();
        // Parking the object far away hides it while the component stays enabled for the next
        // ShowArenaExit.
        transform.position = new Vector3(1000000, 1000000, 1000000);
    }
    private void OnDestroy()
    {
        // Also drops the KILL_COMPASS listener when the object is destroyed.
        StopShowing();
    }
}
