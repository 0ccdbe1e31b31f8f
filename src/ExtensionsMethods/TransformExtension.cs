using UnityEngine;


namespace ExtensionsMethods
{
	public static class TransformExtension
	{
		/// <summary>
		/// Set Parent keeping previous local Position/Rotation/Scale
		/// </summary>
		/// <param name="transform">Transform.</param>
		/// <param name="parent">Parent.</param>
		public static void SetParentKeepLocalInfo(this Transform transform, Transform parent)
		{
			Vector3	pos    = transform.localPosition;
			Quaternion rot = transform.localRotation;
			Vector3 scale  = transform.localScale;
			// Parenting through the transform property keeps world values; the saved local values
			// are set again afterwards.
			transform.parent = parent.transform;
			transform.localPosition = pos;
			transform.localRotation = rot;
			transform.localScale = scale;
		}

		/// <summary>
		/// Finds the child recursively.
		/// </summary>
		/// <returns>The child recursively.</returns>
		/// <param name="a_Tranform">A tranform.</param>
		/// <param name="a_Name">A name.</param>
        public static Transform FindChildRecursively(this Transform a_Tranform, string a_Name)
        {
            // The node itself is checked first, then each child depth first; the first match wins,
            // and null is returned if none matches.
            if (a_Tranform.name == a_Name)
            {
                return a_Tranform;
            }
            
            foreach(Transform child in a_Tranform)
            {               
                Transform ret = child.FindChildRecursively(a_Name);
                if (ret != null)
                    return ret;
            }
            
            return null;
        }
	}
}
