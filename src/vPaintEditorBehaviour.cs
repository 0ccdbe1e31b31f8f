/*
 * Hides its GameObject from the Hierarchy whenever enabled, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class VPaintEditorBehaviour : MonoBehaviour
{
    public void OnEnable()
    {
        this.gameObject.hideFlags = HideFlags.HideInHierarchy;
    }
}
