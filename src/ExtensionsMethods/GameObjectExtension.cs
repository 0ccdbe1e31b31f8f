/*
 * Extension methods that walk a GameObject and its descendants depth-first, each parent before its
 * children. SaveLayerHierarchy records layers in that visiting order into one flat list, and
 * RestoreLayerHierarchy writes them back in the same order, so a restore only matches while the
 * hierarchy is unchanged between the two calls.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ExtensionsMethods
{
 	public static class GameObjectExtension 
 	{
        public static void SetLayerRecursively(this GameObject a_GameObject, int a_Layer)
        {
            a_GameObject.layer = a_Layer;
 
            foreach (Transform child in a_GameObject.transform)
            {
                SetLayerRecursively(child.gameObject, a_Layer);
            }
        }

        /// <summary>
        /// The out list is new on each call; a root with children A (holding A1) and B gives [root,
        /// A, A1, B].
        /// </summary>
        public static void SaveLayerHierarchy(this GameObject a_GameObject, out List<int> a_Layers)
        {
        	a_Layers = new List<int>();

            ProcessSaveLayerChild(a_GameObject, a_Layers);
        }

        private static void ProcessSaveLayerChild(this GameObject a_GameObject, List<int> a_Layers)
        {
        	a_Layers.Add(a_GameObject.layer);
 
            foreach (Transform child in a_GameObject.transform)
            {
                ProcessSaveLayerChild(child.gameObject, a_Layers);
            }
        }

        public static void RestoreLayerHierarchy(this GameObject a_GameObject, List<int> a_Layers)
        {
            int currentLevelLayer = 0;

            ProcessRestoreLayerChild(a_GameObject, a_Layers, ref currentLevelLayer);
        }

        private static void ProcessRestoreLayerChild(this GameObject a_GameObject, List<int> a_Layers, 
                                                     ref int a_CurrentLevelLayer)
        {
        	// The ref counter is shared across the recursive calls to step through the flat list;
        	// a list shorter than the hierarchy throws ArgumentOutOfRangeException.
        	a_GameObject.layer = a_Layers[a_CurrentLevelLayer];
        	++a_CurrentLevelLayer;
 
            foreach (Transform child in a_GameObject.transform)
            {
                ProcessRestoreLayerChild(child.gameObject, a_Layers, ref a_CurrentLevelLayer);
            }
        }


        public static void DoActionRecursively(this GameObject a_GameObject, System.Action<GameObject> a_Methode)
		{
			a_Methode(a_GameObject);
		    foreach(Transform child in a_GameObject.transform)
		    {
		        child.gameObject.DoActionRecursively(a_Methode);
		    }
		}
 	}
}
