/*
 * Moves this object toward a target at speed units per second; assigning Target snaps it there
 * first.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public float speed;

    public Transform mTarget;

    public Transform Target
    {
        get { return mTarget; }
        set
        {
            // A null assignment is ignored, so the previous target stays.
            if (value != null)
            {
                mTarget = value;
                transform.position = mTarget.position;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        float dist = speed * Time.deltaTime;

        if (mTarget != null)
        {
            // MoveTowards stops at the target without overshooting it.
            transform.position = Vector3.MoveTowards(transform.position, mTarget.position, dist);
        }



    }
}
