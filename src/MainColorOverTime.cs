/*
 * Sets the material color to white on enable, then after delay seconds sets it each frame from the
 * gradient over life seconds.
 */
using UnityEngine;

public class MainColorOverTime : MonoBehaviour
{
    public float delay;
    public float life = 1;
    public Gradient colorOverLife;

    float spawnTime;
    Color initialColor;
    // Use this for initialization
    void OnEnable()
    {
        spawnTime = Time.time;
        renderer.material.SetColor("_Color", Color.white);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - spawnTime > delay)
        {
            // Example: with delay 1 and life 2, three seconds after enable samples the gradient at
            // 1.
            Color c = colorOverLife.Evaluate((Time.time - delay - spawnTime) / life);
            renderer.material.SetColor("_Color", c);
        }
    }
}
