using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// The framework's base for scripts that clean up when destroyed.
	/// </summary>
	public class UnityBehaviour : MonoBehaviour
	{
		protected virtual void OnDestroy()
		{
		}
	}
}
