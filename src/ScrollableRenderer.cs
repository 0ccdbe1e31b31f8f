/*
 * Caches the child UIDragScrollCamera components and points them at one draggable camera. It keeps
 * bounds sized from a guide widget and holds an untyped data model whose changes notify
 * DataModelUpdate subscribers. Pooling clears the model and its subscribers; unpooling assigns a
 * new model, which raises the event.
 */
using UnityEngine;
using BelmeZa;
using System;

public class ScrollableRenderer : UnityBehaviour
{
	public event Action<object> DataModelUpdate;
	
	public UIWidget m_SizorGuide;

	[HideInInspector]
	public RData m_RDataRef;

	protected UIDraggableScrollCamera m_UIDragCameraRef;
	protected UIDragScrollCamera[] m_UIDragCameras;
	protected object m_InfoObject;
	protected Bounds m_Bounds;
	
	#region Accessor
	public UIDragScrollCamera[] UIDragCameras
	{
		get
		{
			// Filled lazily here or in Awake; use UIDragCamerasRefresh after the children change.
			if(m_UIDragCameras == null)
				m_UIDragCameras = GetComponentsInChildren<UIDragScrollCamera>();

			return m_UIDragCameras;
		}
	}
	
	public UIDragScrollCamera[] UIDragCamerasRefresh
	{
		get {
			m_UIDragCameras = GetComponentsInChildren<UIDragScrollCamera>();
			return m_UIDragCameras;
		}
	}
	
	public UIDraggableScrollCamera UIDragCameraRef
	{
		get{
			return m_UIDragCameraRef;
		}
		set{
			if(value != m_UIDragCameraRef){
				m_UIDragCameraRef = value;
				
				// Only a changed, non-null camera is pushed to every cached child drag component.
				if(m_UIDragCameraRef != null)
					foreach(UIDragScrollCamera ds in m_UIDragCameras)
						ds.draggableCamera = m_UIDragCameraRef;
			}
		}
	}
	
	public Bounds RendererBounds
	{
		get{
			// A zero size marks the bounds as not yet set; a 200x100 guide gives a box centred at
			// the origin with size (200,100,0).
			if(m_Bounds.size == Vector3.zero)
				m_Bounds = new Bounds(Vector3.zero, new Vector3(SizorGuide.width, SizorGuide.height,0));
			
			return m_Bounds;
		}
		set{
			if(value != m_Bounds)
				m_Bounds = value;
		}
	}
	
	public Bounds RendererBoundsRefresh
	{
		get{
			m_Bounds = new Bounds(Vector3.zero, new Vector3(SizorGuide.width, SizorGuide.height,0));
			return m_Bounds;
		}
	}
	
	public Bounds CalculBounds()
	{
		m_Bounds = new Bounds(Vector3.zero, new Vector3(SizorGuide.width, SizorGuide.height,0));
		return m_Bounds;
	}
	
	public object DataModel
	{
		get
		{
			return m_InfoObject;
		}
		set
		{
			// Reference comparison, so assigning the same object again or assigning null raises
			// nothing.
			if(value != m_InfoObject){
				m_InfoObject = value;
				
				if(value != null && DataModelUpdate != null)
					DataModelUpdate(m_InfoObject);
			}
		}
	}

	public UIWidget SizorGuide
	{
		get{
			if(m_SizorGuide == null)
				Debug.LogWarning("[IGLOO] ScrollList : SizorGuide nor setup, need to calculate bounds renderer.", this);
			
			return m_SizorGuide;
		}
	}
	
	#endregion
	
	#region Unity Lifecycle
	protected virtual void Awake()
	{
		if(m_UIDragCameras == null)
			m_UIDragCameras = GetComponentsInChildren<UIDragScrollCamera>();
	}
	
	protected virtual void Start()
	{
		// Keeps bounds already set through RendererBounds; otherwise it measures the widgets under
		// this transform.
		if(m_Bounds.size == Vector3.zero)
			m_Bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, true);
	}
	
	protected override void OnDestroy ()
	{
		m_InfoObject = null;
		m_SizorGuide = null;
		m_UIDragCameras = null;
		m_UIDragCameraRef = null;
		DataModelUpdate = null;
	}

	#endregion

	public virtual void OnPool()
	{
		// Leaves the item with no listeners and a null model, so the next OnUnPool with any
		// non-null object raises the event.
		DataModelUpdate = null;
		DataModel = null;
	}

	public virtual void OnUnPool(object a_DataModel)
	{
		DataModel = a_DataModel;
	}
}
