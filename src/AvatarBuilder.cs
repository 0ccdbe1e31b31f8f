/*
 * On Start, passes the inspector-set objects, attachments and atlas size limit to
 * AvatarBuilderManager. It then runs the manager's build coroutine on this component, so the build
 * stops if this object is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarBuilder : MonoBehaviour 
{	
	// Default Settings
	public bool m_OutputTimeInformation = false;

	public GameObject m_MainObject;
	public List<GameObject> m_ObjectMeshToCombine;
	public List<AvatarBuilderManager.StaticMeshAttachment> m_StaticMeshAttachments;
	public string m_CreatedAvatarName = "Avatar";

	public int m_MaxAtlasSize = 1024;
	
	void Start()
	{	
		AvatarBuilderManager.AvatarBuilder avatarBuilder;
		avatarBuilder = AvatarBuilderManager.Instance.InitAvatarBuilder( m_MainObject, m_ObjectMeshToCombine, m_StaticMeshAttachments, m_MaxAtlasSize, m_OutputTimeInformation );
		// The avatar is placed at (0, 0, -5) with no rotation.
		StartCoroutine( AvatarBuilderManager.Instance.BuildAvatar( avatarBuilder, m_CreatedAvatarName, new Vector3( 0, 0, -5 ), Quaternion.identity ) );
	}
	
	void OnGUI()
	{
	}
}
