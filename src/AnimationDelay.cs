/*
 * Plays the attached legacy animation once, delay seconds after Start runs.
 */
using UnityEngine;

public class AnimationDelay : MonoBehaviour
{
    public float delay;
    // Use this for initialization
    void Start()
    {
        Invoke("PlayAnimation", delay);
    }	

    void PlayAnimation()
    {
        animation.Play();
    }
}
