/*
 * Deactivates its own GameObject at start when the device type reported by ApplicationManager has
 * every flag of the configured target type, which defaults to generic low-end.
 */
using UnityEngine;

public class IPhone4Remover : MonoBehaviour {
    #region Paremeter
    public ApplicationManager.DEVICE_TYPE m_TargettedDeviceType = ApplicationManager.DEVICE_TYPE.GENERIC_LOWEND;
    #endregion

    #region UNITY_FUNCTIONS
    private void Start()
    {
        if (true == ApplicationManager.GetDeviceType().HasFlag(m_TargettedDeviceType))
        {
            gameObject.SetActive(false);
        }
    }
    #endregion
}
