// Stand-in for the avatar builder package: no mesh combining or texture atlas, the avatar is a copy of the main object holding copies of the meshes and attachments, built in a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AvatarBuilderManager
{
	private static AvatarBuilderManager s_Instance;

	public static AvatarBuilderManager Instance
	{
		get { return s_Instance ?? (s_Instance = new AvatarBuilderManager()); }
	}

	/// <summary>A mesh object to fix to a bone of the avatar.</summary>
	[Serializable]
	public class StaticMeshAttachment
	{
		public GameObject m_Mesh;
		public string m_BoneName;
	}

	/// <summary>What one avatar is built from.</summary>
	public class AvatarBuilder
	{
		public GameObject m_MainObject;
		public List<GameObject> m_Meshes;
		public List<StaticMeshAttachment> m_Attachments;
		public int m_MaxAtlasSize;
		public bool m_OutputTimeInformation;
		public GameObject m_Avatar;
	}

	public AvatarBuilder InitAvatarBuilder(GameObject aMainObject, List<GameObject> aMeshes, List<StaticMeshAttachment> aAttachments, int aMaxAtlasSize, bool aOutputTimeInformation)
	{
		return new AvatarBuilder { m_MainObject = aMainObject, m_Meshes = aMeshes ?? new List<GameObject>(), m_Attachments = aAttachments ?? new List<StaticMeshAttachment>(), m_MaxAtlasSize = aMaxAtlasSize, m_OutputTimeInformation = aOutputTimeInformation };
	}

	/// <summary>Builds the avatar named aName at aPosition, one part a frame.</summary>
	public IEnumerator BuildAvatar(AvatarBuilder aBuilder, string aName, Vector3 aPosition, Quaternion aRotation)
	{
		float lStart = Time.realtimeSinceStartup;
		GameObject lAvatar = aBuilder.m_MainObject != null ? (GameObject)UnityEngine.Object.Instantiate(aBuilder.m_MainObject) : new GameObject();
		lAvatar.name = aName;
		lAvatar.transform.position = aPosition;
		lAvatar.transform.rotation = aRotation;
		aBuilder.m_Avatar = lAvatar;
		foreach (GameObject lMesh in aBuilder.m_Meshes)
		{
			yield return null;
			GameObject lPart = (GameObject)UnityEngine.Object.Instantiate(lMesh);
			lPart.name = lMesh.name;
			lPart.transform.SetParent(lAvatar.transform, false);
		}
		foreach (StaticMeshAttachment lAttachment in aBuilder.m_Attachments)
		{
			Transform lBone = lAvatar.transform.Find(lAttachment.m_BoneName) ?? lAvatar.transform;
			GameObject lPart = (GameObject)UnityEngine.Object.Instantiate(lAttachment.m_Mesh);
			lPart.name = lAttachment.m_Mesh.name;
			lPart.transform.SetParent(lBone, false);
		}
		if (aBuilder.m_OutputTimeInformation)
		{
			Debug.Log("Avatar " + aName + " built in " + (Time.realtimeSinceStartup - lStart) + " s");
		}
	}
}
