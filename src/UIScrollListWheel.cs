/*
 * Adds a looping wheel mode to UIScrollList: when ValidWheelCondition holds, child indices are
 * wrapped modulo the child count so scrolling past the last entry continues at the first, and
 * otherwise the overrides defer to the base list. RefreshPosition lays children out outward from
 * the center, each against its already placed neighbour, and records the wrapped first and last
 * indices that GetSizeScroll later measures. RefreshPositionDisplay copies those positions onto
 * the visible models, while AddEndModel and AddBeginModel recycle a model from one end to the
 * other as the center nears an edge. InitScrollList fills the child data, then
 * InitProgressiveWheel places the center and loads models one per frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

[AddComponentMenu("NGUI/Interaction/Table")]
[System.Serializable]
public class UIScrollListWheel : UIScrollList 
{
	/// <summary>
	/// InitScrollList, AddEntry, RemoveEntry and InsertEntry read this flag directly; the other
	/// overrides go through ValidWheelCondition.
	/// </summary>
	public bool 		m_WheelScroll 		 = false;
	
	/// <summary>
	/// Wrapped first and last indices found by the latest wheel RefreshPosition; GetSizeScroll
	/// reads them, so they are only meaningful after a layout pass.
	/// </summary>
	private int		    m_FirstIndexWheel;
	private int		    m_LastIndexWheel;
	
	/// <summary>
	/// Wheel behaviour needs the flag, a positive display maximum and at least that many children;
	/// for example a maximum of 5 with only 4 children falls back to the linear list.
	/// </summary>
	public virtual bool ValidWheelCondition
	{
		get { return m_WheelScroll && m_QtyMaxDisplay <= Children.Count && m_QtyMaxDisplay > 0; }
	}
	
	#region IndexAccessor
	/// <summary>
	/// The setter wraps the value into the child range whether or not wheel mode is valid; with 10
	/// children, setting -1 stores 9.
	/// </summary>
	protected override int IndexStart
	{
		get { return m_IndexStart; }
		set 
		{
			if(value != m_IndexStart)
			{
				SetIndexStart(ModCount(value));
			}
		}
	}
	
	protected override int GetIndexCenter()
	{
		return m_IndexCenter;
	}
	
	/// <summary>
	/// Last visible index is start plus QtyToDisplay minus one, wrapped in wheel mode: with 10
	/// children, start 8 and 5 displayed, 12 becomes 2.
	/// </summary>
	protected override int GetIndexEnd ()
	{
		return 
			!ValidWheelCondition ? 
			m_IndexStart + QtyToDisplay - 1 : 
			ModCount(m_IndexStart + QtyToDisplay - 1);
	}
	
	protected override void SetIndexCenter (int a_IndexCenter)
	{
		m_IndexCenter = 
			!ValidWheelCondition ? 
			a_IndexCenter :
			ModCount(a_IndexCenter);
	}
	#endregion
	
	#region MathMethodSupport;
	protected int ModCount(int a_Value)
	{
		return Mod(a_Value, Children.Count);
	}
	/// <summary>
	/// Mathematical modulo that stays non-negative for negative input, unlike C# % which keeps the
	/// dividend's sign: Mod(-3, 10) gives tmp 3 and returns 7, while Mod(-10, 10) returns 0.
	/// </summary>
	protected int Mod(int a_Value, int a_Mod)
	{
		if(a_Value >= 0)
			return a_Value % a_Mod;
		
		int	tmp = a_Value * -1;
		tmp %= a_Mod;
		return  tmp == 0 ? 0 : a_Mod - tmp;
	}
	
	#endregion
	
	protected override void RefreshPosition()
	{
		if(!ValidWheelCondition)
		{
			base.RefreshPosition();
			return;
		}
		
		// With one child there is no neighbour to place against, so the layout is left unchanged.
		if(Children.Count <= 1)
		{
			return;
		}
		
		// With 7 children and center 0, the first index is ModCount(-3), which is 4.
		m_FirstIndexWheel = ModCount(m_IndexCenter - m_Children.Count / 2);			
		// Walks backward from the center so each child is placed before a neighbour whose position
		// is already set; the center's own position must have been set beforehand.
		for(int i=m_IndexCenter-1; i >= m_IndexCenter - m_Children.Count / 2; --i)
		{
			int tmpMod = ModCount(i);
			m_Children[tmpMod].m_Position = 
				RepositionVariableSize(tmpMod, true);
		}
		
		// Walks forward until the wrapped index reaches the first one; with 7 children and center
		// 0 this places 1, 2 and 3 after the backward pass placed 6, 5 and 4, leaving
		// m_LastIndexWheel at 3.
		for(int i=m_IndexCenter + 1; ModCount(i) != m_FirstIndexWheel; ++i)
		{
			int tmpMod = ModCount(i);
			m_Children[tmpMod].m_Position = 
				RepositionVariableSize(tmpMod, false);
			
			m_LastIndexWheel = i;
		}
		m_LastIndexWheel = ModCount(m_LastIndexWheel);
	}
	
	
	protected override Vector3 RepositionVariableSize(int a_Index, bool a_PositionOnStart)
	{
		if(!ValidWheelCondition)
		{
			return base.RepositionVariableSize (a_Index, a_PositionOnStart);
		}
		
		// The neighbour is the next index when placing toward the start and the previous one
		// otherwise, wrapped so index 0 can lean on the last child.
		ChildData tmpChildData = m_Children[a_Index];
		Bounds tmpBounds = tmpChildData.m_Bounds;
		Vector3 tmpNewPos = Vector3.zero;
		Vector3 tmpPosConstraint = Vector3.zero;
		int tmpIndexConstraint  = 
			a_PositionOnStart ? 
			a_Index + 1 : 
			a_Index - 1;
		
		tmpIndexConstraint = ModCount(tmpIndexConstraint);
		tmpPosConstraint = m_Children[tmpIndexConstraint].m_Position;
		// SetPosition supplies the cross-axis coordinate; only the scroll axis is overwritten
		// below.
		tmpNewPos = SetPosition(tmpBounds);
		
		// Children are separated by neighbour half-extent, padding and own half-extent: a
		// neighbour at x 100 with extent 20, padding 10 and own extent 15 puts the earlier child
		// at 55. Vertical lists grow downward, so earlier children get a larger y.
		if(m_DirectionScroll == ScrollDirection.Horizontal)
		{
			tmpNewPos.x = 
				a_PositionOnStart ? 
				tmpPosConstraint.x - m_Children[tmpIndexConstraint].m_Bounds.extents.x - PaddingX - m_Children[a_Index].m_Bounds.extents.x : 
				tmpPosConstraint.x + m_Children[tmpIndexConstraint].m_Bounds.extents.x +  PaddingX + m_Children[a_Index].m_Bounds.extents.x;	
		}
		else
		{
			tmpNewPos.y = 
				a_PositionOnStart ? 
				tmpPosConstraint.y + m_Children[tmpIndexConstraint].m_Bounds.extents.y + PaddingY + m_Children[a_Index].m_Bounds.extents.y :
				tmpPosConstraint.y - m_Children[tmpIndexConstraint].m_Bounds.extents.y - PaddingY - m_Children[a_Index].m_Bounds.extents.y;
		}
		
		return tmpNewPos;
	}
	
	/// <summary>
	/// Refresh the posiotn of the display models childrens.
	/// </summary>
	protected override void RefreshPositionDisplay()
	{
		if(!ValidWheelCondition)
		{
			m_IgnoreConstraint = false;
			base.RefreshPositionDisplay ();
			return;
		}
		// Wheel layout sets m_IgnoreConstraint and recomputes every position before moving the
		// models.
		m_IgnoreConstraint = true;
		RefreshPosition(); 
		
		for(int i=0; i < QtyToDisplay; ++i)
		{
			// Stops mid-pass if a clear has begun, since the child list may be changing.
			if( m_ClearProcessActive)
				return;
			
			int tmpIndexConvert = ModCount(m_IndexStart + i);
			
			
			// Slots whose model has not been loaded yet are skipped and keep only their computed
			// position.
			if(m_Children[tmpIndexConvert] != null &&
				m_Children[tmpIndexConvert].m_Model != null)
			{
				m_Children[tmpIndexConvert].m_Model.transform.localPosition = 
					m_Children[tmpIndexConvert].m_Position;
			}
		}
	}
	
	protected override void AddEndModel(int a_IndexCenter)
	{	
		if(!ValidWheelCondition)
		{
			base.AddEndModel (a_IndexCenter);
			return;
		}
		
		// When the end is within the buffer of the center, the start model is dropped, the start
		// advances and a model is loaded for the new end; with buffer 2, end 7 and center 6, 7
		// minus 6 is under 2, so one model moves.
		if(IndexEnd - a_IndexCenter < m_BufferIndex)
		{
			RemoveItemInternal(IndexStart);
			IndexStart++;
			
			ScrollableRenderer NewModel = GetModelIndexFromPool(IndexEnd);
			AddItemInternal(IndexEnd, NewModel, false);
		}	
	}
	
	protected override void AddBeginModel(int a_IndexCenter)
	{
		if(!ValidWheelCondition)
		{
			base.AddBeginModel (a_IndexCenter);
			return;
		}
		
		// Mirror of AddEndModel: the end model is dropped and a model is loaded before the old
		// start.
		if(a_IndexCenter - IndexStart < m_BufferIndex)
		{
			RemoveItemInternal(IndexEnd);
			IndexStart--;
			
			ScrollableRenderer NewModel = GetModelIndexFromPool(IndexStart);
			AddItemInternal(IndexStart, NewModel, true);
		}
	}
	
	protected override int GetUpdateModelCenter()
	{	
		if(!ValidWheelCondition)
		{
			return base.GetUpdateModelCenter ();
		}
		
		int tmpCenterProspect = m_IndexCenter;
		float tmpPosCam = 0.0f;
		Vector2 tmpBorder = GetBorderPos(ModCount(tmpCenterProspect));
		// Vertical camera y is negated so the scroll coordinate grows downward, matching the
		// layout direction.
		tmpPosCam =  
			m_DirectionScroll == ScrollDirection.Horizontal ? 
			m_CamTrans.localPosition.x : 
			m_CamTrans.localPosition.y * -1;	
		
		
		// If the camera has left the current center's border range, the prospect steps toward it
		// until a child's border contains it; the loops stop at 0 and Count-1 on the unwrapped
		// index.
		if(tmpPosCam < tmpBorder.x)
		{
			--tmpCenterProspect;
			for(;tmpCenterProspect > 0;--tmpCenterProspect)
			{
				if(tmpPosCam > GetBorderPos(ModCount(tmpCenterProspect)).x)
				{
					break;
				}
			}
		}
		else if(tmpPosCam > tmpBorder.y)
		{
			++tmpCenterProspect;
			for(;tmpCenterProspect < m_Children.Count-1;++tmpCenterProspect)
			{
				if(tmpPosCam < GetBorderPos(ModCount(tmpCenterProspect)).y)
				{
					break;
				}
			}
		}
		return tmpCenterProspect;
	}
	
	public override void InitScrollList(int a_IndexStart, 
						int a_Velocity, 
						int a_QtyToDisplay,
						List<DataModelScroll> a_DatasModel,
						Action a_CallbackEndInit)
	{
		// Checks the flag, not ValidWheelCondition, because the children have not been added yet.
		if(!m_WheelScroll)
		{
			base.InitScrollList (a_IndexStart, a_Velocity, a_QtyToDisplay, a_DatasModel, a_CallbackEndInit);
		}
		else
		{
			// A second init is refused while one is running or after one finished, until the list
			// is cleared.
			if(m_InitScrollStart || m_InitScrollDone)
			{
				Debug.LogError("[IGLOO] ScrollList: Try to start two Initscroll at the same time, clear the scrollList is init befor or check multiple call! ", this);
				return;
			}
			
			m_InitScrollStart = true;
			
			// The camera's culling mask is saved and zeroed during loading and restored at the end
			// of InitProgressiveWheel.
			if(m_AllowLayerAlteration)
			{
				m_LayerMaskCam = (LayerMask)m_Cam.cullingMask;
				m_Cam.cullingMask =  0;
			}
			
			if(m_ScrollBar != null && a_DatasModel.Count <= 0)
			{
				m_ScrollBar.foregroundWidget.gameObject.SetActive(false);
			}
			
			m_DraggableCam.CenterOnChild = m_CenterOnChild;
			
			// The display maximum is forced odd so the center has equal counts on each side: 4
			// becomes 5.
			m_QtyMaxDisplay = (a_QtyToDisplay % 2 == 1 ? a_QtyToDisplay : a_QtyToDisplay + 1);
			QtyToDisplay = a_DatasModel.Count;
			// Clamps the entry index into the data range; an empty list yields 0.
			m_IndexInit = Mathf.Min(a_IndexStart, Mathf.Max(a_DatasModel.Count - 1, 0));
			m_IndexCenter = 0;           
			m_IndexStart = 0; 
			// The buffer is half the display maximum, so 5 gives 2.
			m_BufferIndex = m_QtyMaxDisplay / 2;  
			m_OnEndInitScroll = a_CallbackEndInit;
			m_VelocityScrollToInit = a_Velocity;
			
			m_IgnoreScrollbarEvent = true;
			m_CamTrans.localPosition = Vector3.zero;
			m_Trans.localPosition = Vector3.zero;
			
			// Children start with empty bounds and no model; models are attached later from the
			// pool.
			for(int i=0;i < a_DatasModel.Count ; ++i)
			{
				m_Children.Add(new ChildData(new Bounds(),
				                             null,
				                             a_DatasModel[i]));
			}
			
			StopCoroutine("PoolModel");
			StartCoroutine("PoolModel");
		}
	}
	
	protected override void InitProgress()
	{
		if(!ValidWheelCondition)
		{
			base.InitProgress ();
		}
		else
		{	
			StartCoroutine("InitProgressiveWheel");
		}
	}
	
	protected IEnumerator InitProgressiveWheel()
	{
		yield return null;
		
		if(Children.Count > 0)
		{
			// With zero velocity the list opens directly on the requested index; otherwise it
			// opens on 0 and ScrollTo animates to the index afterwards.
			int tmpIndexEntry = 
				m_VelocityScrollToInit == 0 ? 
				m_IndexInit : 0;
			
			// The center is placed first because RefreshPosition positions every other child
			// relative to it.
			m_Children[tmpIndexEntry].m_Position = 
				SetPosition(m_Children[tmpIndexEntry].m_Bounds);
			
			m_IndexCenter = tmpIndexEntry;
			IndexStart = ModCount (tmpIndexEntry - HalfQtyTodisplay);
			
			RefreshPosition();
			SetAlignmentScroll();
			
			ScrollableRenderer tmpModel = null;
			tmpModel = GetModelIndexFromPool(tmpIndexEntry);
			AddItemInternalInit(tmpIndexEntry, tmpModel);
			// Loads one model per frame to spread the cost, skipping the entry index that already
			// has its model.
			for(int i=0; i < QtyToDisplay; ++i)
			{
				int tmpIndex = ModCount(IndexStart + i);
				if(tmpIndex != tmpIndexEntry)
				{
					ScrollableRenderer tmpModel2 = null;
					tmpModel2 = GetModelIndexFromPool(tmpIndex);
					AddItemInternal(tmpIndex, tmpModel2, false);
				}	
				yield return null;
			}
		}
		
		m_InitScrollDone = true;
		CheckAutoFreezeDrag();
		
		SetScrollbars();
		
		if(m_VelocityScrollToInit > 0)
		{
			if(Children.Count>0)
			{
				ScrollTo(m_IndexInit, m_VelocityScrollToInit);
			}
		}
		
		if(m_OnEndInitScroll != null)
		{
			m_OnEndInitScroll.Invoke();
		}
		
		if(m_AllowLayerAlteration)
		{
			m_Cam.cullingMask = (int)m_LayerMaskCam;
		}
		
		// Clearing m_InitScrollStart last keeps overlapping calls blocked until loading completes.
		m_IgnoreConstraint = ValidWheelCondition;
		m_InitScrollStart = false;
	}
	
	
	protected override void AddItemInternal(int a_Index, ScrollableRenderer a_ModelObject, bool a_PositionOnStart)
	{
		// Wrapping here lets callers pass unwrapped indices such as IndexStart minus one.
		base.AddItemInternal (!ValidWheelCondition ? a_Index : ModCount(a_Index) , a_ModelObject, a_PositionOnStart);
	}
	
	protected override void AddItemInternalInit(int a_Index, ScrollableRenderer a_ModelObject)
	{
		base.AddItemInternalInit(!ValidWheelCondition ? a_Index : ModCount(a_Index), a_ModelObject); 	
	}
	
	protected override void RemoveItemInternal(int a_Index)
	{		
		base.RemoveItemInternal(!ValidWheelCondition ? a_Index : ModCount(a_Index));
	}
	
	public override void ScrollTo(int a_Index, float a_Velocity, SpringPosition.OnFinished a_Callaback)
	{
		if(!ValidWheelCondition)
		{
			base.ScrollTo(a_Index, a_Velocity, a_Callaback);
			return;
		}
		
		// The index is not wrapped here; out-of-range values only log a warning. The camera
		// springs to the child's stored local position.
		if(a_Index < m_Children.Count && a_Index >= 0)
		{
			SpringPosition.Begin(m_CamTrans.gameObject, Children[a_Index].m_Position, a_Velocity);
			SpringPos.worldSpace = false;
			SpringPos.onFinished = a_Callaback;
		}
		else
		{
			Debug.LogWarning("[IGLOO] Scrollist: Try to scroll to index " + a_Index +" but is out List" );
			return;
		}
	}
	
	public override void AddEntry(DataModelScroll a_ModelObject)
	{
		// Stays linear until this entry brings the count to the display maximum: with maximum 5,
		// adding to 3 children still uses the base, adding to 4 switches to wheel mode.
		if(!m_WheelScroll || Children.Count + 1 < m_QtyMaxDisplay)
		{
			base.AddEntry (a_ModelObject);
			return;
		}
		
		RData tmpRdataKeyModel = null;
		foreach(var key in m_PoolModel.Keys)
		{
			if(key == a_ModelObject.m_PanelScrollRef)
			{
				tmpRdataKeyModel = key;
			}
		}
		
		// The pool for this model type grows by one until it holds as many models as can be
		// displayed.
		if(tmpRdataKeyModel == null || 
			m_PoolModel[tmpRdataKeyModel].m_QtyPool < m_QtyMaxDisplay)
		{
			AddModelOnPool(a_ModelObject.m_PanelScrollRef, 1);
		}
		
		// The new child takes the pool's reference bounds since it has no model yet.
		ChildData tmpRefChildData = new ChildData(m_PoolModel[a_ModelObject.m_PanelScrollRef].m_BoundsRef,
			null,
			a_ModelObject);
		m_Children.Add(tmpRefChildData);
		
		QtyToDisplay = m_Children.Count;
		RefreshPosition();
		
		
		// If the wrapped slot after the end is at or before the start, the new last child falls
		// inside the visible wrap and gets a model; when strictly before, one model is then
		// dropped from the start or the end depending on where the center lies.
		if(ModCount(IndexEnd + 1) <= IndexStart)
		{
			ScrollableRenderer tmpModel = GetModelIndexFromPool(Children.Count - 1);
			AddItemInternal(Children.Count - 1, tmpModel, false);
			
			if(ModCount(IndexEnd + 1)  < IndexStart)
			{
				if( IndexCenter < ModCount(IndexEnd + 1) && 
					IndexCenter != Children.Count)
				{
					RemoveItemInternal(IndexStart);
					IndexStart++;
				}
				else
				{
					RemoveItemInternal(IndexEnd + 1);
				}
			}
		}
		
		RefreshPositionDisplay();
		CheckAutoFreezeDrag();
		SetScrollbars();
	}
	
	
	public override void RemoveEntry(int a_Index)
	{
		if(!m_WheelScroll || QtyToDisplay > m_Children.Count - 1)
		{
			if(IndexStart > IndexCenter)
				IndexStart = 0;
			
			// The center is zeroed only for the redraw and restored before the base removal.
			int tmpIndexCenterSaved = IndexCenter;
			IndexCenter = 0;
			
			RefreshPositionDisplay();
			
            IndexCenter = tmpIndexCenterSaved;
			
			base.RemoveEntry (a_Index);
			return;
		}
		
		if(a_Index < 0 || a_Index >= m_Children.Count)
		{
			Debug.LogError("[IGLOO] UiScrolllist : Error remove index " + a_Index + " To Scolllist" );
			return;
		}
		
		bool hasObject = Children[a_Index].m_Model != null;
		
		if(hasObject)
			RemoveItemInternal(a_Index);
		
		// Positions of the removed child and the center are read before RemoveAt, after which
		// indices shift.
		float tmpPosElem = 
			m_DirectionScroll == ScrollDirection.Horizontal ?
			Children[a_Index].m_Position.x :
			Children[a_Index].m_Position.y * -1;
		float tmpPosCenter = 
			m_DirectionScroll == ScrollDirection.Horizontal ?
			Children[IndexCenter].m_Position.x :
			Children[IndexCenter].m_Position.y * -1;
		
		m_Children.RemoveAt(a_Index); // Suppression element
		QtyToDisplay = m_Children.Count;
		
		
		// Indices past the removed child shift down by one.
		if(a_Index < m_IndexStart)
		{
			--IndexStart;
		}		
		if(a_Index < m_IndexCenter)
		{
			--IndexCenter;		
		}
		
		int tmpIndexCenter = IndexCenter;
		
		// A removed visible model is replaced on the side where it sat: before the center the
		// start moves back, at the center the center steps back while the end is refilled and laid
		// out, after it the end is refilled.
		if(hasObject)
		{
			ScrollableRenderer NewElemModel = GetModelIndexFromPool(Children.Count);	
			if(tmpPosElem < tmpPosCenter)
			{
				--IndexStart;
				AddItemInternal(IndexStart, NewElemModel, false);
			}
			else if(tmpPosElem == tmpPosCenter)
			{
				IndexCenter = IndexCenter - 1;
				AddItemInternal(IndexEnd, NewElemModel, false);
				RefreshPosition();
				IndexCenter = tmpIndexCenter;
			}
			else
			{
				AddItemInternal(IndexEnd, NewElemModel, false);
			}
		}
		
		RefreshPositionDisplay();
		CheckAutoFreezeDrag();
		SetScrollbars();
	}
	
	public override void InsertEntry(int a_Index, DataModelScroll a_ModelObject)
	{
		if(!m_WheelScroll || QtyToDisplay > m_Children.Count - 1)
		{
			base.InsertEntry (a_Index, a_ModelObject);
			return;
		}
		
		if(a_Index < 0 || a_Index >= m_Children.Count)
		{							
			// An index past the end becomes an AddEntry; a negative index only logs an error.
			if(a_Index >= m_Children.Count)
			{
				AddEntry(a_ModelObject);
			}
			else
			{
				Debug.LogError("[IGLOO] UiScrolllist : Error Insert index " + a_Index + " To Scolllist replace action by an AddEntry!" );
			}
			return;
		}
		
		if(!m_PoolModel.ContainsKey(a_ModelObject.m_PanelScrollRef))
		{
			AddModelOnPool(a_ModelObject.m_PanelScrollRef, 1);
		}
		
		// A child at the start slot is not counted as visible, so no model is swapped for it.
		bool hasObject = 
			Children[a_Index].m_Model != null &&
			a_Index != IndexStart;
		
		
		float tmpPosElem = 
			m_DirectionScroll == ScrollDirection.Horizontal ?
			Children[a_Index].m_Position.x :
			Children[a_Index].m_Position.y * -1;
		float tmpPosCenter = 
			m_DirectionScroll == ScrollDirection.Horizontal ?
			Children[IndexCenter].m_Position.x :
			Children[IndexCenter].m_Position.y * -1;
		
		ChildData tmpRefChildData = new ChildData(m_PoolModel[a_ModelObject.m_PanelScrollRef].m_BoundsRef,
			null,
			a_ModelObject);
		m_Children.Insert(a_Index,tmpRefChildData);
		QtyToDisplay = m_Children.Count;
		
		// The inserted child pushes the center and start up when it lands before or at them.
		if(a_Index < m_IndexCenter)
		{
			++IndexCenter;
		}
		
		if(a_Index <= IndexStart)
		{
			++IndexStart;
		}
		
		// Keeps the visible count fixed by dropping one model and loading one for the new child,
		// with the side chosen by comparing its position to the center's.
		if(hasObject)
		{	
			ScrollableRenderer NewElemModel = GetModelIndexFromPool(Children.Count);	
			if(tmpPosElem < tmpPosCenter && a_Index != IndexStart)
			{
				RemoveItemInternal(IndexStart);
				AddItemInternal(a_Index, NewElemModel, false);
				++IndexStart;
			}
			else if(tmpPosElem > tmpPosCenter)
			{
				IndexCenter = IndexCenter - 1;
				RemoveItemInternal(IndexEnd + 1);
				AddItemInternal(a_Index, NewElemModel, false);
				RefreshPosition();
				IndexCenter = IndexCenter + 1;
			}
			else if(tmpPosElem == tmpPosCenter)
			{
				RemoveItemInternal(IndexEnd + 1);
				AddItemInternal(a_Index, NewElemModel, false);
			}
		}
		
		RefreshPositionDisplay();
		CheckAutoFreezeDrag();
		SetScrollbars();
	}
	
	protected override ScrollableRenderer GetModelIndexFromPool(int a_Index)
	{
		return base.GetModelIndexFromPool(!ValidWheelCondition ? a_Index :  ModCount(a_Index));
	}
	
	protected override Vector2 GetSizeScroll()
	{
		if(!ValidWheelCondition)
		{
			return base.GetSizeScroll ();
		}
		
		Vector2 tmpSizeScroll = Vector2.zero;
		// Span runs from the first child's leading edge to the last child's trailing edge: first
		// at x 0 and last at x 100, each with extent 10, gives 120.
		ChildData First = Children[m_FirstIndexWheel];
		ChildData Last = m_Children[m_LastIndexWheel];
		tmpSizeScroll.x  = Mathf.Abs( Last.m_Position.x  + Last.m_Bounds.extents.x - (First.m_Position.x - First.m_Bounds.extents.x));
		tmpSizeScroll.y  = Mathf.Abs( First.m_Position.y  + First.m_Bounds.extents.y - (Last.m_Position.y - Last.m_Bounds.extents.y));	
		
		return tmpSizeScroll;
	}
}
