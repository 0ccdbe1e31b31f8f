/*
 * Sets a named material float to the range start on enable, then after startDelay moves it
 * linearly toward the range end over transitionTime.
 */
using UnityEngine;

public class SetFloatOverTime : MonoBehaviour
{
    public string nameOfFloat = "_";
    public Vector2 minMaxRange = new Vector2(0, 1);
    public float transitionTime = 1.0f;
    public float startDelay = 0;
    float startTime;

    // Use this for initialization
    void OnEnable()
    {
        startTime = Time.time + startDelay;
        renderer.material.SetFloat(nameOfFloat, minMaxRange.x);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time >= startTime)
        {
            // Example: with range (0,1) and transitionTime 2, one second in gives 0.5.
            float t = ((Time.time - startTime) / transitionTime) * (minMaxRange.y - minMaxRange.x) + minMaxRange.x;
            renderer.material.SetFloat(nameOfFloat, t);
        }
    }
}
