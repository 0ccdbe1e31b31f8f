/*
 * At start, replaces the MeshRenderer's whole material array when the device type reported by
 * ApplicationManager matches a configured flag set. A non-empty per-device config list takes
 * precedence: among matching entries, the one with the most flags wins. The single target type and
 * material list apply only when that config list is null or empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class IPhone4MaterialSwapper : MonoBehaviour {
    #region Paremeter
    public ApplicationManager.DEVICE_TYPE m_TargettedDeviceType = ApplicationManager.DEVICE_TYPE.GENERIC_LOWEND;
    public List<SwapConfig> m_MaterialToSwapByDeviceType = null;
    public List<Material> m_MaterialToSwap = null;
    #endregion

    #region UNITY_FUNCTIONS
    private void Start()
    {
        if (null != m_MaterialToSwapByDeviceType && m_MaterialToSwapByDeviceType.Count > 0)
        {
            // An entry matches when every flag in its type is also set on the device type.
            List<SwapConfig> targetConfigs = m_MaterialToSwapByDeviceType.FindAll(a => ApplicationManager.GetDeviceType().HasFlag(a.TargettedDeviceType));
            if (targetConfigs.Count > 0)
            {
                SwapConfig targetConfig = targetConfigs[0];
                targetConfigs.ForEach(a =>
                {
                    // The strict greater-than keeps the earlier entry on ties; e.g. with matching
                    // entries of 1, 2 and 2 flags, the first two-flag entry is used.
                    if (a.TargettedDeviceType.FlagsCount() > targetConfig.TargettedDeviceType.FlagsCount())
                    {
                        targetConfig = a;
                    }
                });

                SwapMaterial(targetConfig.MaterialToSwap);
            }
        }
        else if (ApplicationManager.GetDeviceType().HasFlag(m_TargettedDeviceType) && null != m_MaterialToSwap && m_MaterialToSwap.Count > 0)
        {

            SwapMaterial(m_MaterialToSwap);
        }
    }
    private void SwapMaterial(List<Material> aMaterials)
    {
        // Assigning the array replaces every material slot, so the list length sets the renderer's
        // material count.
        GetComponent<MeshRenderer>().materials = aMaterials.ToArray();
    }
    #endregion
    [System.Serializable]
    public class SwapConfig {
        public ApplicationManager.DEVICE_TYPE TargettedDeviceType = ApplicationManager.DEVICE_TYPE.GENERIC_LOWEND;
        public List<Material> MaterialToSwap = null;
    }

}
