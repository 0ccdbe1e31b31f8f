// Stand-in for NGUI's UICamera: whether the camera takes touches.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public bool AllowInputs = true;
}
