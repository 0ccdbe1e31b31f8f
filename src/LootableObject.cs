/*
 * Drives a pooled pickup orb from spawn to collection. SpawnAt drops it just above the ground,
 * pops it with a random velocity change, and turns its emitters on a frame later. Touching the
 * ground layer starts TrackPlayerAndMagnet. That coroutine hovers the orb until the target comes
 * within m_LootRange, then flies it to the target and calls OnLooted. Collection notifies
 * LootManager, plays a sound and an effect, and returns the orb to LootManager's pool. Timing out
 * or drifting too far returns it to FXManager's pool instead. OnPool and OnUnpool reset physics,
 * emitters and animation and pick the next target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using BelmeZa;

public class LootableObject : MonoBehaviour , IPoolObject
{
    public LootManager.ELootable m_LootableType = LootManager.ELootable.BLUE_ORB;
    public float m_LootRange = 8.0f;
    public float m_DestroyRange = 100.0f;
    public float m_DestroyInSeconds = 10.0f;
    public float m_DecayWarningDuration = 2.0f;
    public List<ParticleSystem> m_Emitters;
    public RData m_PickedUpFX;
    public bool m_UseZipZapMove;

    private Transform mTarget;
    private float mStaticTargetY = 0;
    private Vector3 originalPosition;

    void Start()
    {
        // Emitters start off so they show nothing before SpawnAt turns them on.
        if (m_Emitters != null)
        {
            m_Emitters.ForEach(a => a.enableEmission = false);
        }
    }

    public void SpawnAt(Vector3 aStartPos)
    {
        Vector3 _pos = aStartPos;
        _pos.y = 0.8f;
        transform.position = _pos;

        gameObject.SetActive(true);

        //Apply force
        var _pop = UnityEngine.Random.insideUnitSphere * 10.0f;
        // The horizontal push stays random within a radius-10 sphere, while the upward speed is
        // always between 4 and 7.
        _pop.y = UnityEngine.Random.Range(4.0f, 7.0f);

        rigidbody.AddForce(_pop, ForceMode.VelocityChange);

        StartCoroutine("WaitAndActiveParticles");
    }

    IEnumerator WaitAndActiveParticles()
    {
        yield return null;

        if (m_Emitters != null)
        {
            m_Emitters.ForEach(a => a.enableEmission = true);
        }
    }

    void OnCollisionEnter(Collision aOther)
    {

        if (aOther.gameObject.layer == LayerConstants.GROUND)
        {
            StartCoroutine("TrackPlayerAndMagnet");
        }        
    }

    IEnumerator TrackPlayerAndMagnet()
    {
        // Made kinematic so physics no longer moves the orb while the coroutine sets its position.
        rigidbody.isKinematic = true;

        float _elapsedTime = 0.0f;
        bool inWarningDecay = false;
        Vector3 destination = transform.position;

        while (mTarget != null && Vector3.Distance(transform.position, mTarget.position) > m_LootRange)
        {
            float _ratio = Mathf.Sin(_elapsedTime);

            destination.y = 1.4f + (_ratio * 0.3f);

            transform.position = destination;

            // The clock runs at twice real time, so the default 10 s lifetime ends after about 5 s
            // and the warning, at 10 - 2 = 8, starts after about 4 s. The hover height 1.4 + 0.3
            // sin(t) swings between 1.1 and 1.7 about every 3.1 s.
            _elapsedTime += Time.deltaTime * 2f;

            if(_elapsedTime > (m_DestroyInSeconds - m_DecayWarningDuration) && !inWarningDecay)
            {
                inWarningDecay = true;

                // Activate decay warning animation if any
                if(animation != null)
                {
                    animation.Play(animation.clip.name);
                }
            }

            //Check if too far or too long
            if (_elapsedTime > m_DestroyInSeconds || Vector3.Distance(transform.position, mTarget.position) > m_DestroyRange)
            {
                MonoSingleton<FXManager>.Instance.AddToPool(gameObject);

                yield break;
            }
            else
            {
                yield return null;
            }
        }

        if(animation != null)
        {
            animation.Stop();
        }

        if(animation != null)
        {
            gameObject.SampleAnimation(animation.clip, 0.0f);
        }

        // Reached immediately when there is no target. The orb then stays kinematic where it
        // landed, and this coroutine does not pool it.
        if (mTarget == null)
        {
            yield break;
        }

        // Each zigzag hop lowers the radius by one, so at most five hops (radius 5 down to 1)
        // happen before the straight pull takes over.
        int StepRadius = 5;

        while (true)
        {
            yield return null;
            int distWithTarget = (int)(Vector3.Distance(transform.position, mTarget.position));
            var startingPos = transform.position;

            // distWithTarget is truncated to an int, so 5.9 units counts as 5 and does not exceed
            // a radius of 5.
            if (m_UseZipZapMove && (distWithTarget > StepRadius && StepRadius > 0))
            {
                float _lerpTime, _lerpSpeed;
                _lerpTime = 0.03f;
                _lerpSpeed = 0.0f;

                var vect = mTarget.position - transform.position;
                vect.Normalize();
                var stepCenter = transform.position + vect * StepRadius;
                var stepOffset = UnityEngine.Random.insideUnitSphere * StepRadius;
                // Each hop aims one radius toward the target plus a random offset whose height is
                // between 1 and the radius, and it is covered in 0.03 s.
                stepOffset.y = UnityEngine.Random.Range(1.0f, StepRadius);
                var dest = stepCenter + stepOffset;
                  
                while (_lerpSpeed < _lerpTime)
                {
                    transform.position = Vector3.Lerp(startingPos, dest, _lerpSpeed / _lerpTime);
                    _lerpSpeed = _lerpSpeed + Time.deltaTime;
                    yield return null;
                }

            }

            else
            {
                float _lerpTime, _lerpSpeed;
                _lerpTime = 0.3f;
                _lerpSpeed = 0.0f;
                // The pull re-reads the target every frame, so it follows a moving looter, but it
                // keeps the height captured at unpool. It goes straight to OnLooted if the start
                // point was already within 0.2 units.
                while (_lerpSpeed < _lerpTime && Vector3.Distance(startingPos, mTarget.position) > 0.2f)
                {
                    transform.position = Vector3.Lerp(startingPos, new Vector3(mTarget.position.x, mStaticTargetY, mTarget.position.z), _lerpSpeed / _lerpTime);
                    _lerpSpeed = _lerpSpeed + Time.deltaTime;
                    yield return null;
                }

                OnLooted();

                yield break;
            }

            StepRadius--;
        }
    }

    void OnLooted()
    {
        MonoSingleton<LootManager>.Instance.OnTargetPickedUp(m_LootableType);

        StartCoroutine("PlayFXAndPool");
    }

    /// <summary>
    /// Only blue and golden orbs have a pickup sound. The orb stays visible for 0.2 s after its 1 s
    /// effect starts, then is hidden and pooled. The final StopAllCoroutines also ends this
    /// coroutine.
    /// </summary>
    IEnumerator PlayFXAndPool()
    {
        switch (m_LootableType)
        {
            case LootManager.ELootable.BLUE_ORB:
                MonoSingleton<CustomAudioManager>.Instance.PlaySFX("orb_blue_pickup");
                break;
            case LootManager.ELootable.GOLDEN_ORB:
                MonoSingleton<CustomAudioManager>.Instance.PlaySFX("orb_gold_pickup");
                break;
        }

        MonoSingleton<FXManager>.Instance.PlayFXByRData(m_PickedUpFX, transform.position, transform.forward, 1.0f, true);

        yield return new WaitForSeconds(0.2f);

        gameObject.SetActive(false);

        MonoSingleton<LootManager>.Instance.AddToPool(gameObject);

        StopAllCoroutines();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void OnPool()
    {
        StopAllCoroutines();

        // Made non-kinematic again so the AddForce in the next SpawnAt takes effect.
        rigidbody.isKinematic = false;

        if (m_Emitters != null)
        {
            m_Emitters.ForEach(a => a.enableEmission = false);
        }

        // Reset animation to clip default pose
        if(animation != null)
        {
            animation.Stop();
        }

        if(animation != null)
        {
            gameObject.SampleAnimation(animation.clip, 0.0f);
        }
    }

    public void OnUnpool()
    {
        // The target is fetched on each unpool because the looter can change between uses. With no
        // looter there is no target, and the orb only hovers.
        if (MonoSingleton<LootManager>.Instance.Looter == null)
        {
            mTarget = null;
            return;
        }
        mTarget = MonoSingleton<LootManager>.Instance.Looter.transform;
        // The looter's height is read once here, so the final pull aims at this y even if the
        // looter later moves vertically.
        mStaticTargetY = MonoSingleton<LootManager>.Instance.LooterTransform.position.y;
    }
}
