using UnityEngine;

//attach to a baby object, so that all children babies will rotate automatically
public class AutoRotate : MonoBehaviour {
	
	// rotate value: speed
	public Vector3 rotation;
	public bool localSpace = false; // local space, or world space
	
	// Update is called once per frame
	void Update () {
		
		// Rotation is in degrees per second per axis. Scaling by deltaTime keeps speed independent
		// of frame rate.
		if(localSpace == true)
			transform.Rotate(rotation * Time.deltaTime, Space.Self);
		else
			transform.Rotate(rotation * Time.deltaTime, Space.World);
	}
}
