using UnityEngine;

/// <summary>
/// A script of the hero's prefab that CustomizationScriptRemover takes off the display hero.
/// </summary>
public class BulletTimeController : MonoBehaviour
{
}
