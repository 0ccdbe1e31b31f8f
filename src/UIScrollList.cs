/*
 * Implements a virtualised scroll list that scrolls by moving a dedicated camera over entries laid
 * out along one axis. Only a window of entries (IndexStart..IndexEnd) holds a live
 * ScrollableRenderer at a time; the renderers come from pools keyed by each entry's
 * m_PanelScrollRef. InitScrollList records the entries and starts the PoolModel coroutine.
 * PoolModel builds the renderers over several frames and hands over to InitProgressive, which
 * positions every entry around the start index and fills the window one renderer per frame. After
 * that, each LateUpdate finds the entry under the camera; when that center index changes,
 * renderers are recycled from one end of the window to the other. The scrollbar and the camera
 * position follow each other in both directions, and two flags stop each update from echoing back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BelmeZa;

/// <summary>
/// Content never moves while scrolling; only the camera does. Every entry gets a position relative
/// to the entry at m_IndexCenter, and the camera's local position is compared with those positions
/// to pick the center, drive the scrollbar and clamp scroll targets. Renderers sit under this
/// transform while they show an entry, and inactive under a sibling pool object while idle.
/// </summary>
[Serializable]
[AddComponentMenu("NGUI/Interaction/Table")]
public class UIScrollList : UIWidgetContainer {

    #region CHILDDATA

    /// <summary>
    /// Record kept for every entry, shown or not. m_Model is non-null only while the entry is
    /// inside the displayed window, but m_Bounds and m_Position are always kept so that layout,
    /// center detection and scrollbar math cover the whole list.
    /// </summary>
    [Serializable]
    public class ChildData{
		
        public ScrollableRenderer m_Model = null;  
        public DataModelScroll m_DataModel = null; 
        /// <summary>
        /// Local position under the list transform, filled by RefreshPosition or by SetModel.
        /// ScrollTo uses it as the camera target before clamping.
        /// </summary>
        public Vector3 m_Position = new Vector3(); 
        /// <summary>
        /// Copied from the pool's reference bounds for the entry's m_PanelScrollRef, so all entries
        /// sharing a template get the size measured on the first renderer generated for it.
        /// </summary>
        public Bounds m_Bounds = new Bounds();
        
        public ChildData(){
            m_Bounds = new Bounds();
            m_Model = null;
            m_DataModel =  null;
            m_Position = new Vector3();
        }
		
        public ChildData(Bounds a_Bounds, ScrollableRenderer a_Model, DataModelScroll a_DataModelScroll){
            m_Bounds = a_Bounds;
            m_Model = a_Model;
            m_DataModel =  a_DataModelScroll;
            m_Position = new Vector3();
        }
		
        public ChildData(Bounds a_Bounds, ScrollableRenderer a_Model, DataModelScroll a_DataModelScroll, Vector3 a_Position){
            m_Bounds = a_Bounds;
            m_Model = a_Model;
            m_DataModel =  a_DataModelScroll;
            m_Position = a_Position;
        }
    }
	
    /// <summary>
    /// Idle renderers for one template key, kept inactive under the pool transform. Also holds the
    /// bounds of the first renderer created for that key, which becomes the size of every entry
    /// using the key.
    /// </summary>
    [Serializable]
    public class PoolData{

        public Bounds m_BoundsRef = new Bounds(); 
        public List<ScrollableRenderer> m_InfosModels;
        /// <summary>
        /// Starts at the size of the list given to the constructor and is raised only by
        /// AddModelOnPool. Taking a renderer out or pushing one back changes m_InfosModels but
        /// leaves this count alone. AddEntry compares it with m_QtyMaxDisplay to decide whether to
        /// generate another renderer.
        /// </summary>
        public int m_QtyPool;

        public PoolData(){
            m_InfosModels = new List<ScrollableRenderer>();
            m_BoundsRef = new Bounds();
            m_QtyPool = 0;
        }
		
        public PoolData(Bounds a_Bounds, List<ScrollableRenderer> a_InfosModels){
            m_InfosModels = a_InfosModels;
            m_BoundsRef = a_Bounds;
            m_QtyPool = a_InfosModels.Count;
        }
    }
    #endregion

    #region ENUM

    /// <summary>
    /// Scroll axis. Selects which coordinate of the entry and camera positions the layout, center
    /// search, scroll targets and scrollbar use. Also selects which drag axis receives
    /// m_VelocityScroll in Awake.
    /// </summary>
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }
	
    /// <summary>
    /// Cross-axis placement applied by SetPosition. Down_Right adds the entry's half size plus
    /// padding, Up_Left subtracts them, and Center keeps only the scaled offset.
    /// </summary>
    public enum Direction
    {
        Down_Right,
        Up_Left,
        Center, 
    }
	
    /// <summary>
    /// Limits where the camera may stop. Center lets it rest on the first or last entry. Border
    /// insets the limit by half the view minus a half size, so the end entries sit on the viewport
    /// edge.
    /// </summary>
    public enum Alignment
    {
        Center,
        Border
    }
	
    /// <summary>
    /// Where ScrollToWithAlignment puts the target entry: against the left or bottom edge, against
    /// the right or top edge, or centred through ScrollTo.
    /// </summary>
    public enum AlignmentScroll
    {
        Down_Left,
        Up_Right,
        Center,
    }
	
    /// <summary>
    /// Scrollbar visibility. Always sets alpha to 1 in Init. OnlyIfDrag lets FadeScrollBar drive
    /// alpha from the drag momentum. OnlyIfNeeded deactivates the scrollbar object whenever the
    /// whole list fits.
    /// </summary>
    public enum ShowCondition
    {
        Always,
        OnlyIfDrag,
        OnlyIfNeeded,
    }

    public delegate void OnReposition();
    #endregion

    [HideInInspector()] 
    public int m_Columns = 0;
    [HideInInspector()] 
    public int m_Lines = 0;
    /// <summary>
    /// Read only in Awake, where it becomes the drag scale on the scroll axis. The other axis gets
    /// 0, so a drag never moves the camera across the list.
    /// </summary>
    public float m_VelocityScroll = 1f;
    /// <summary>
    /// Cross-axis offset as a fraction of the camera. SetPosition multiplies it by the camera
    /// pixel-rect height for horizontal lists and by the width for vertical ones. For example, 0.1
    /// on a camera 600 pixels tall shifts every entry of a horizontal list by 60.
    /// </summary>
    public float m_OffsetPosition = 0;
    public bool m_HideInactive = true;
    public bool m_KeepWithinPanel = false;
    public bool m_CenterOnChild = false;
    /// <summary>
    /// When set, CheckAutoFreezeDrag freezes dragging whenever the whole list fits inside the view
    /// and unfreezes it otherwise.
    /// </summary>
    public bool m_AutoFreezeDrag = true;
    /// <summary>
    /// When set, the camera culling mask is saved and cleared at the start of InitScrollList and
    /// restored at the end of InitProgressive. The list is therefore not drawn while it is filled
    /// over several frames.
    /// </summary>
    public bool m_AllowLayerAlteration = false;
    /// <summary>
    /// Gap between neighbouring entries on the scroll axis, and distance from the edge on the cross
    /// axis. PaddingX and PaddingY decide how it is scaled.
    /// </summary>
    public Vector2 m_Padding = Vector2.zero;
    /// <summary>
    /// Camera that scrolls the list. Awake reads the drag and viewport components from it, and most
    /// methods expect the drag component to be present.
    /// </summary>
    public Camera m_Cam = null; 
    public UIScrollBar m_ScrollBar= null;                            // Reference to the scrollbar that should be updated SCROLLBAR
    public UIWidget m_OptionalGuideRef = null;
	
    public Arrangement m_DirectionScroll = Arrangement.Horizontal;
    public Direction m_PostionInView = Direction.Down_Right;
    public Alignment m_Alignment = Alignment.Center;	
    public ShowCondition m_ShowScrollBars = ShowCondition.Always;
	
    /// <summary>
    /// Number of entries that hold a renderer. The QtyToDisplay setter caps it at m_QtyMaxDisplay,
    /// so it is the smaller of the entry count and that maximum.
    /// </summary>
    protected int m_QtyToDisplay = 0;
    protected int m_IndexInit = 0;
    protected int m_IndexStart = 0;
    /// <summary>
    /// Half of the maximum window size, rounded down. When the center comes within this many
    /// entries of one end of the window, renderers are moved over from the other end.
    /// </summary>
    protected int m_BufferIndex = 0;
    protected int m_QtyMaxDisplay = 0;
    /// <summary>
    /// Entry whose border span holds the camera. RefreshPosition keeps this entry's position fixed
    /// and lays every other entry out from it.
    /// </summary>
    protected int m_IndexCenter = 0;
    /// <summary>
    /// Velocity passed to InitScrollList. Zero lays the list out directly around m_IndexInit. Any
    /// other value lays it out from index 0 and then springs the camera to m_IndexInit.
    /// </summary>
    protected float m_VelocityScrollToInit = 0;
    protected float m_InitPositionCam = float.NaN;
    protected bool m_InitDone = false;
    protected bool m_InitScrollDone = false;
    protected bool m_InitScrollStart = false; 
    /// <summary>
    /// Set just before code writes the scrollbar value, so the onChange that follows does not move
    /// the camera back. Cleared by that callback or by SetScrollbars.
    /// </summary>
    protected bool m_IgnoreScrollbarEvent = false;
    /// <summary>
    /// Set while the user moves the scrollbar, so the camera motion it causes is not written back
    /// to the bar by OnPanelChange. Cleared when the bar drag finishes.
    /// </summary>
    protected bool m_IgnoreScrollUpdate = false;
    /// <summary>
    /// True only while Clear runs; RefreshPositionDisplay stops its loop when it sees it.
    /// </summary>
    protected bool m_ClearProcessActive = false;
    protected bool m_IgnoreConstraint = false;
    protected Vector2 m_SizeScrollList = Vector2.zero;
    protected Vector2 m_SizeViewPort = Vector2.zero;
    protected Vector3 m_LastCamPos = Vector3.zero;
    protected RData m_DatasPanel = null; 
    protected UIPanel m_Panel = null;
    protected SpringPosition m_SpringPosition = null;	
    protected UIDraggableScrollCamera m_DraggableCam = null;
    protected UIViewport m_Viewport = null;
    protected Transform m_CamTrans;
    protected Transform m_PoolTrans;
    protected Transform m_Trans;
    protected System.Action  m_OnEndInitScroll;
    protected System.Action<int> m_OnCenterIndexChanged;
    protected List<ChildData> m_Children = new List<ChildData>();
    protected Dictionary<RData, PoolData> m_PoolModel = new Dictionary<RData, PoolData>();
    protected UIScreen m_MyScreen;
    protected UIRoot m_Root = null;
    protected LayerMask m_LayerMaskCam = 0; 

    /// <summary>
    /// Backed by a field that InitScrollList overwrites with its callback argument. Handlers added
    /// before InitScrollList runs are therefore replaced.
    /// </summary>
    public event System.Action OnEndInitScroll
    {
        add
        {
            m_OnEndInitScroll += value;	
        }
        remove 
        {
            m_OnEndInitScroll -= value;	
        }
        
    }

    /// <summary>
    /// Raised from LateUpdate with the new index once the camera enters another entry and the
    /// window has been shifted.
    /// </summary>
    public event System.Action<int> OnCenterIndexChanged
    {
        add
        {
            m_OnCenterIndexChanged += value;	
        }
        remove 
        {
            m_OnCenterIndexChanged -= value;	
        }
        
    }
    #region  ACCESSOR

    public bool InitDone{
        get{return m_InitDone;}
    }
    /// <summary>
    /// Needs m_Cam to be set before Awake, because the drag component is read from it there.
    /// </summary>
    public bool FreezeDrag{      
        get {
            return m_DraggableCam.FreezeDrag; 
        }
        set {
            if(value != m_DraggableCam.FreezeDrag)
            {
                m_DraggableCam.FreezeDrag = value;  
            }
        }
    }

    /// <summary>
    /// The getter goes through GetIndexCenter so subclasses can remap it. The setter only stores
    /// the index: it moves neither the camera nor any renderer. LateUpdate starts its next center
    /// search from the stored value.
    /// </summary>
    public int IndexCenter{      
        get {  
            return GetIndexCenter();
        }
        set {
            if(value != m_IndexCenter)
            {
                SetIndexCenter(value);
            }
        }
    }

    /// <summary>
    /// Scroll-axis length of the list as cached by the last RefreshValueDimensions; it is not
    /// recomputed here.
    /// </summary>
    public float SizePixelScroll{
        get{
            return m_DirectionScroll == Arrangement.Horizontal ? m_SizeScrollList.x : m_SizeScrollList.y;
        }
    }
    public float SizePixelView{
        get{
            return m_DirectionScroll == Arrangement.Horizontal ? m_SizeViewPort.x : m_SizeViewPort.y;
        }
    }

    public List<UIScrollList.ChildData> Children{
        get{ return m_Children; }
    }

    /// <summary>
    /// First entry of the displayed window, which need not be entry 0. LastRenderer below returns
    /// the last entry of the whole list, which may hold no renderer.
    /// </summary>
    public ChildData FirstRenderer
    {
        get{
            ChildData tmpData= null; 
            if(Children.Count > 0){
                tmpData = Children[IndexStart]; 
            }
            return tmpData; 
        }
    }
    public ChildData LastRenderer
    {
        get{
            ChildData tmpData = null; 
            if(Children.Count > 0){
                tmpData = Children[Children.Count - 1]; 
            }
            return tmpData; 
        }
    }
    /// <summary>
    /// Unless the root uses fixed-size scaling, m_Padding is a fraction of the viewport source
    /// camera's pixel height, on both axes; 0.02 on a 720-pixel camera gives 14.4. Returns 0 when
    /// the camera has no viewport component.
    /// </summary>
    public float PaddingX{
        get{  
            if(m_Viewport != null)
            {
                return Root.scalingStyle != UIRoot.Scaling.FixedSize ? (m_Padding.x * m_Viewport.sourceCamera.pixelHeight) : (m_Padding.x);
            }
            return 0f;
        }
    }
    public float PaddingY{
        get{  
            if(m_Viewport != null)
            {
                return Root.scalingStyle != UIRoot.Scaling.FixedSize ? (m_Padding.y * m_Viewport.sourceCamera.pixelHeight) : (m_Padding.y);
            }
            return 0f;
        }
    }

    /// <summary>
    /// Lazily cached SpringPosition on the camera object. The scroll methods read it only after
    /// SpringPosition.Begin, which adds the component when it is missing.
    /// </summary>
    protected SpringPosition SpringPos
    {
        get	{
            if (m_SpringPosition == null){
                m_SpringPosition = m_Cam.gameObject.GetComponent<SpringPosition>();
            }
            return m_SpringPosition;
        }
    }

    public int IndexStartDisplay
    {
        get{ return IndexStart;}
    }
    public int IndexEndDisplay
    {
        get{ return IndexEnd;}
    }
    public bool IsInited
    {
        get{ return m_InitScrollDone;}
    }

    public virtual bool IgnoreConstraint
    {
        get{ return m_IgnoreConstraint;}
    }

    protected int IndexEnd
    {
        get{  return GetIndexEnd();}
    }

    protected virtual int IndexStart
    {
        get{  return m_IndexStart;}
        set
        {
            if(value != m_IndexStart)
            {
                SetIndexStart(value);
            }
        }
    }
    /// <summary>
    /// The setter caps at m_QtyMaxDisplay: with a maximum of 5, assigning 12 stores 5 and assigning
    /// 3 stores 3. The maximum must therefore be set before assigning, as InitScrollList does.
    /// </summary>
    protected int QtyToDisplay
    {
        get{  return m_QtyToDisplay;}
        set
        {
            if(value != m_QtyToDisplay)
            {
                m_QtyToDisplay = Mathf.Min(value, m_QtyMaxDisplay);
            }
        }
    }

    protected int HalfQtyTodisplay
    {
        get{  return m_QtyToDisplay /2;}
    }

    protected float OffsetPosition
    {
        get{  
            float tmpOffset = m_OffsetPosition;
            if(Root.scalingStyle != UIRoot.Scaling.FixedSize)
            {
                tmpOffset = m_OffsetPosition * m_SizeViewPort.y;
            }
            return tmpOffset;
        }
    }

    // use this for super overide grid index for more complex type (tree etc...)
    protected virtual int GetIndexCenter()
    {
        return m_IndexCenter;
    }
    // use this for super overide grid index for more complex type (tree etc...)
    protected virtual int GetIndexEnd()
    {
        // IndexEnd is inclusive: a start of 3 with 5 shown gives 7. The log fires when the window
        // is smaller than the current entry count and maximum call for.
        if(m_Children.Count > 0 && QtyToDisplay < Mathf.Min(m_Children.Count, m_QtyMaxDisplay))
        {
            Debug.LogError("[IGLOO] Scrolllist: Error in qty display " ); 
        }
        return m_IndexStart + QtyToDisplay-1;
    }
    // use this for super overide grid index for more complex type (tree etc...)
    protected virtual void SetIndexCenter(int a_IndexCenter)
    {
        m_IndexCenter = a_IndexCenter;
    }
    // use this for super overide grid index for more complex type (tree etc...)
    protected virtual void SetIndexStart(int a_IndexStart)
    {
        m_IndexStart = a_IndexStart;

    }
    /// <summary>
    /// Screen whose camera list gets m_Cam in Init and loses it in OnDestroy.
    /// </summary>
    protected virtual UIScreen GetScreenRef(){
        return NGUITools.FindInParents<UIScreen>(gameObject);
    }

    protected UIRoot Root{
        get{ 
            if(m_Root == null){
                m_Root = NGUITools.FindInParents <UIRoot>(m_Trans);
            }
            return m_Root;
        }
    }

    #endregion

	#region Monobehaivour
	/// <summary>
	/// Creates the pool holder as a new child of this object's parent, so the list must have a
	/// parent. It then wires the drag camera: its scale allows motion only along the scroll axis,
	/// and SetScrollRef hands it this list.
	/// </summary>
	protected virtual void Awake()
    {
        m_Trans = transform;
        m_PoolTrans = NGUITools.AddChild(m_Trans.parent.gameObject).transform;
        m_PoolTrans.name = "PoolScroll";
        if(m_Cam != null)
        {
            m_DraggableCam = m_Cam.GetComponent<UIDraggableScrollCamera>();
            m_Viewport = m_Cam.GetComponent<UIViewport>();
            m_CamTrans = m_DraggableCam.transform;
            Vector2 scale = Vector2.zero;
            if(m_DirectionScroll == Arrangement.Horizontal)
            {
                scale.x = m_VelocityScroll;
            }
            else
            {
                scale.y = m_VelocityScroll;
            }
            m_DraggableCam.scale = scale;
            m_DraggableCam.SetScrollRef = this;
        }
        else
        {
            Debug.LogWarning("[IGLOO] Scrollist need DraggableCam set to work.");
        }
    }

    protected virtual void Start () {
        Init();
    }

    /// <summary>
    /// Adds m_Cam to the camera list of the screen above the panel and of the screen from
    /// GetScreenRef. The Contains checks stop the same camera from being added twice when both
    /// lookups find the same screen.
    /// </summary>
    protected virtual void Init()
    {
        m_Panel = NGUITools.FindInParents<UIPanel>(gameObject);
        
        if(m_Cam != null)
        {
            var tmpScreen = NGUITools.FindInParents<UIScreen>(m_Panel.gameObject);
            if(tmpScreen != null && ! tmpScreen.m_ScreenCameras.Contains(m_Cam))
            {
                tmpScreen.m_ScreenCameras.Add(m_Cam);
            }
        }

        m_MyScreen = GetScreenRef();
        if(m_MyScreen != null && !m_MyScreen.m_ScreenCameras.Contains(m_Cam))
        {
            m_MyScreen.m_ScreenCameras.Add(m_Cam);
        }

        // Size caching and the scrollbar hooks happen only in play mode.
        if(Application.isPlaying)
        {
            RefreshValueDimensions();

            if(m_ScrollBar != null)
            {
                EventDelegate.Add(m_ScrollBar.onChange , OnChangeValueScrollBar);
                m_ScrollBar.onDragFinished += OnDragFinishedValueScrollBar;
                // The bar starts opaque when it is shown always or when everything already fits;
                // otherwise it starts transparent.
                m_ScrollBar.alpha = (m_ShowScrollBars==ShowCondition.Always || AllRenderCanBeDisplay()) ? 1 : 0;
                SetScrollbars();
            }
        }
        m_InitDone = true;
    }

    /// <summary>
    /// Clear hands every live renderer to the pool and then destroys the pool contents, so every
    /// renderer held by an entry or the pool is destroyed. After that, the scrollbar callbacks and
    /// the camera registration from Init are removed.
    /// </summary>
    protected virtual void OnDestroy()
    {
        Clear(); 

        if(m_ScrollBar != null)
        {
            EventDelegate.Remove(m_ScrollBar.onChange, OnChangeValueScrollBar);
            m_ScrollBar.onDragFinished -= OnDragFinishedValueScrollBar;
        }

        if(m_MyScreen != null && m_MyScreen.m_ScreenCameras.Contains(m_Cam))
        {
            m_MyScreen.m_ScreenCameras.Remove(m_Cam);
        }
    }

    /// <summary>
    /// UpdateDynamicModel must run before SetIndexCenter, because it measures how far the center
    /// moved from the old m_IndexCenter. With the order swapped the difference would be zero and no
    /// renderer would be recycled.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if(m_InitScrollDone && m_Children.Count > 0 )
        {
            int tmpIndexCenter = GetUpdateModelCenter();
            if(m_IndexCenter != tmpIndexCenter){

                UpdateDynamicModel(tmpIndexCenter);
                SetIndexCenter(tmpIndexCenter);
                if(m_OnCenterIndexChanged != null){
                    m_OnCenterIndexChanged.Invoke(IndexCenter);
                }
            }
			
            // The camera moved since the last check, whether from dragging, a spring or the
            // scrollbar, so the scrollbar value is refreshed.
            if(m_CamTrans.localPosition !=  m_LastCamPos){
                OnPanelChange();
                m_LastCamPos = m_CamTrans.localPosition;
            }
        }
        FadeScrollBar();
    }
    #endregion

    #region  POSITION

    /// <summary>
    /// Recomputes every entry position from the center, then moves only the window's live renderers
    /// onto their new positions. Entries without a renderer just keep the new numbers.
    /// </summary>
    protected virtual void RefreshPositionDisplay()
    { 
        RefreshPosition();
        for(int ii = 0 ; ii < QtyToDisplay ; ii++){
            if(m_ClearProcessActive){
                break; 
            }
            if(m_Children[IndexStart + ii] != null 
               && m_Children[IndexStart + ii].m_Model != null){
                m_Children[IndexStart + ii].m_Model.transform.localPosition = m_Children[IndexStart + ii].m_Position; 
            }
        }
    }

    /// <summary>
    /// Positions spread outward from the center entry, which keeps its own position. Entries before
    /// it are computed in descending order from the entry after them, and entries after it in
    /// ascending order from the entry before them, so each neighbour is final when used. Horizontal
    /// example: center at x 0 with half width 50, padding 10 and a next entry of half width 30
    /// gives 0 + 50 + 10 + 30 = 90. Lists of zero or one entry are left unchanged.
    /// </summary>
    protected virtual void RefreshPosition()
    {
        if(Children.Count <= 1)
        {
            return; 
        }

        for(int ii = m_IndexCenter-1 ; ii >= 0 ; ii--){
            // Skips indices past the end, which occur when the stored center lies beyond the
            // current list.
            if(ii < m_Children.Count){
                m_Children[ii].m_Position = RepositionVariableSize(ii, true); 
            }
        }

        for(int ii = m_IndexCenter+1 ; ii < m_Children.Count ; ii++){
            m_Children[ii].m_Position = RepositionVariableSize(ii, false); 
        }
    }


    /// <summary>
    /// Returns only the cross-axis coordinate; the scroll-axis coordinate stays 0 for the caller to
    /// fill. For a horizontal Down_Right list with half height 40, scaled padding 10 and offset 0,
    /// y is 50.
    /// </summary>
    protected virtual Vector3 SetPosition(Bounds a_Bounds)
    {
        Vector3 tmpPosition = Vector3.zero;
        if(m_DirectionScroll == Arrangement.Horizontal)
        {
            if(m_PostionInView == Direction.Down_Right)
            {

                tmpPosition.y = a_Bounds.extents.y + PaddingY + m_OffsetPosition * m_Cam.pixelRect.height;
            }      
            else if(m_PostionInView == Direction.Up_Left)
            {
                tmpPosition.y = -1* a_Bounds.extents.y - PaddingY + m_OffsetPosition * m_Cam.pixelRect.height;
            }
            else
            {
                tmpPosition.y = m_OffsetPosition * m_Cam.pixelRect.height;
            }
        }
        else   
        {
            if(m_PostionInView == Direction.Down_Right)
            {
                tmpPosition.x = a_Bounds.extents.x + PaddingX + m_OffsetPosition * m_Cam.pixelRect.width;
            }       
            else if(m_PostionInView == Direction.Up_Left)
            {
                tmpPosition.x = -1*a_Bounds.extents.x - PaddingX + m_OffsetPosition * m_Cam.pixelRect.width;

            }       
            else
            {
                tmpPosition.x = m_OffsetPosition * m_Cam.pixelRect.width;
            }
        }
        return tmpPosition;
    }

    /// <summary>
    /// a_PositionOnStart true places the entry before its neighbour at a_Index + 1; false places it
    /// after its neighbour at a_Index - 1. That neighbour must exist and already have its final
    /// position. Horizontal lists grow toward positive x and vertical lists toward negative y, so
    /// later entries of a vertical list sit lower.
    /// </summary>
    protected virtual Vector3 RepositionVariableSize(int a_Index, bool a_PositionOnStart)
    {
        ChildData tmpChild = m_Children[a_Index];
        Bounds bounds = tmpChild.m_Bounds;
        Vector3 pos = Vector3.zero;
        Vector3 posInstructor = Vector3.zero;
        int indexInstructor = a_PositionOnStart ?  a_Index + 1 : a_Index -1 ;

        posInstructor = m_Children[indexInstructor].m_Position;
        pos = SetPosition(bounds);

        if(m_DirectionScroll == Arrangement.Horizontal)
        {
            pos.x = a_PositionOnStart == true ? (posInstructor.x - m_Children[indexInstructor].m_Bounds.extents.x - PaddingX - m_Children[a_Index].m_Bounds.extents.x):
                (posInstructor.x + m_Children[indexInstructor].m_Bounds.extents.x + PaddingX+ m_Children[a_Index].m_Bounds.extents.x) ;

        }
        else
        {
            pos.y = a_PositionOnStart == true ? (posInstructor.y + m_Children[indexInstructor].m_Bounds.extents.y  + PaddingY + m_Children[a_Index].m_Bounds.extents.y) :
                (posInstructor.y - m_Children[indexInstructor].m_Bounds.extents.y  - PaddingY - m_Children[a_Index].m_Bounds.extents.y) ;
        }

        return pos;
    }

    #endregion

    #region DYNAMIC
   
    /// <summary>
    /// Makes one recycling step per index the center moved. Going from 4 to 6 gives a difference of
    /// -2 and two AddEndModel calls, each of which may decline.
    /// </summary>
    protected virtual void UpdateDynamicModel(int a_IndexCenter)
    {
        int tmpBuffer = (m_IndexCenter - a_IndexCenter) ;
        if(tmpBuffer < 0){
            for(int ii = tmpBuffer ; ii < 0 ; ii++){
                AddEndModel(a_IndexCenter);   
            }
        }
        else{
            for(int ii = tmpBuffer ; ii > 0 ; ii--){
                AddBeginModel(a_IndexCenter);   
            }
        }
    }

    /// <summary>
    /// Moves one renderer from the start of the window to the entry after its end. This happens
    /// only when the window end is closer than m_BufferIndex to the new center and more entries
    /// follow. Example with buffer 2 and window 0..4: a center of 3 leaves one entry past it, so
    /// the window becomes 1..5. The start entry is released before IndexStart is incremented, and
    /// the increment is what moves IndexEnd onto the entry to fill.
    /// </summary>
    protected virtual void AddEndModel(int a_IndexCenter)
    {
        if(IndexEnd - a_IndexCenter < m_BufferIndex && IndexEnd < m_Children.Count-1 )
        {
            RemoveItemInternal(IndexStart); 
            IndexStart++; 
            var tmpModel = GetModelIndexFromPool(IndexEnd);
            AddItemInternal(IndexEnd, tmpModel, false); 
        }
    }

    /// <summary>
    /// Mirror of AddEndModel. The end renderer is released before IndexStart drops, since IndexEnd
    /// is derived from IndexStart and would otherwise point one entry earlier.
    /// </summary>
    protected virtual void AddBeginModel(int a_IndexCenter)
    {
        if( a_IndexCenter - IndexStart < m_BufferIndex && IndexStart > 0 )
        {
            RemoveItemInternal(IndexEnd);
            IndexStart--;
            var tmpModel = GetModelIndexFromPool(IndexStart);
            AddItemInternal(IndexStart, tmpModel, true); 

        }
    }

    /// <summary>
    /// Walks from the current center toward the camera until it finds the entry whose border span
    /// holds the camera, stopping at the first or last entry. The vertical camera y is negated to
    /// match GetBorderPos, so on both axes the value grows with the index.
    /// </summary>
    protected virtual int GetUpdateModelCenter()
    {
        var tmpIndexCenter = m_IndexCenter;
        var tmpCamPos = 0f; 
        Vector2 posBorder = GetBorderPos(tmpIndexCenter);
        tmpCamPos = m_DirectionScroll== Arrangement.Horizontal? m_CamTrans.localPosition.x : m_CamTrans.localPosition.y * -1;
        if(tmpCamPos < posBorder.x && tmpIndexCenter > 0){
            tmpIndexCenter--;
            for(; tmpIndexCenter > 0 ;tmpIndexCenter--){
                if(tmpCamPos > GetBorderPos(tmpIndexCenter).x){
                    break;
                } 
            }
        }
        else if (tmpCamPos > posBorder.y && tmpIndexCenter < m_Children.Count - 1){
            tmpIndexCenter++;
            for(; tmpIndexCenter < m_Children.Count - 1 ;tmpIndexCenter++){
                if (tmpCamPos < GetBorderPos(tmpIndexCenter).y){
                    break;
                }
            }
        }
        return tmpIndexCenter;
    }

    /// <summary>
    /// Span of an entry on the scroll axis, widened by half the padding on each side so
    /// neighbouring spans meet in the middle of the gap. Example: x 90, half width 30 and padding
    /// 10 give 55 to 125. An index past the end returns (0, 0).
    /// </summary>
    protected virtual Vector2 GetBorderPos(int a_Index)
    {
        Vector2 tmpVector = Vector2.zero;
        float tmpPos = 0f;
        float tmpPadding = 0f;
        if(a_Index < m_Children.Count){
            if(m_DirectionScroll == Arrangement.Horizontal){
                tmpPos = m_Children[a_Index].m_Position.x;
                tmpPadding = m_Children[a_Index].m_Bounds.extents.x + PaddingX*0.5f;
            }
            else{
                tmpPos = m_Children[a_Index].m_Position.y*-1f;
                tmpPadding = m_Children[a_Index].m_Bounds.extents.y +  PaddingY*0.5f;
            }
            tmpVector.x = tmpPos - tmpPadding;
            tmpVector.y = tmpPos + tmpPadding;

        }
        return tmpVector;
    }
	#endregion

    #region INIT
    /// <summary>
    /// The shorter overloads forward with start index 0, velocity 0 and no callback where they are
    /// not given.
    /// </summary>
    public virtual void InitScrollList(int a_QtyToDisplay, List<DataModelScroll> a_DatasModel)
    {
        InitScrollList(0, 0, a_QtyToDisplay, a_DatasModel, null);
    }
    public virtual void InitScrollList(int a_QtyToDisplay, List<DataModelScroll> a_DatasModel, System.Action a_CallbackEndInit)
    {
        InitScrollList(0, 0, a_QtyToDisplay, a_DatasModel, a_CallbackEndInit);
    }
    public virtual void InitScrollList(int a_IndexStart, int a_QtyToDisplay, List<DataModelScroll> a_DatasModel)
    {
        InitScrollList(a_IndexStart, 0, a_QtyToDisplay, a_DatasModel, null);
    }
    public virtual void InitScrollList(int a_IndexStart, int a_QtyToDisplay, List<DataModelScroll> a_DatasModel, System.Action a_CallbackEndInit)
    {
        InitScrollList( a_IndexStart, 0, a_QtyToDisplay, a_DatasModel, a_CallbackEndInit);
    }

    public virtual void InitScrollList(int a_IndexStart, int a_Velocity, int a_QtyToDisplay, List<DataModelScroll> a_DatasModel)
    {
        InitScrollList( a_IndexStart, a_Velocity, a_QtyToDisplay, a_DatasModel, null);
    } 

    /// <summary>
    /// Refuses to run while an init is pending or after one has finished; Clear resets both flags.
    /// It records the entries and settings, resets the camera and the list transform to the origin,
    /// and starts PoolModel, which continues into InitProgressive. Nothing is displayed yet when
    /// this returns.
    /// </summary>
    public virtual void InitScrollList(int a_IndexStart, int a_Velocity, int a_QtyToDisplay, List<DataModelScroll> a_DatasModel, System.Action a_CallbackEndInit)
    {
       
        if(m_InitScrollStart || m_InitScrollDone){
            Debug.LogError("[IGLOO] ScrollList: Try to start two Initscroll at the same time, clear the scrollList is init befor or check multiple call! ", this);
            return;
        }
        m_InitScrollStart = true; 
        if(m_AllowLayerAlteration)
        {
            m_LayerMaskCam = m_Cam.cullingMask;
            m_Cam.cullingMask = 0;
        }

        if(m_ScrollBar != null && a_DatasModel.Count <= 0)
        {
            m_ScrollBar.foregroundWidget.gameObject.SetActive(false);
        }

        m_DraggableCam.CenterOnChild = m_CenterOnChild;
        // The maximum must be set before QtyToDisplay, whose setter caps against it.
        m_QtyMaxDisplay = a_QtyToDisplay;
        QtyToDisplay = a_DatasModel.Count; 
        // Clamps the requested start: 10 with 4 entries gives 3, and an empty list gives 0.
        m_IndexInit = Mathf.Min(a_IndexStart ,Mathf.Max(a_DatasModel.Count - 1, 0));
        m_IndexCenter = 0;
        IndexStart = 0;
        m_BufferIndex = a_QtyToDisplay / 2;
        m_OnEndInitScroll = a_CallbackEndInit;
        m_VelocityScrollToInit = a_Velocity;
        // Blocks scrollbar onChange handling until SetScrollbars clears the flag near the end of
        // InitProgressive.
        m_IgnoreScrollbarEvent = true;
        m_CamTrans.localPosition = Vector3.zero;        
        m_Trans.localPosition = Vector3.zero;
        for(int ii = 0; ii < a_DatasModel.Count; ii++)
        {
            // Bounds stay empty here; PoolModel fills them once the template renderers have been
            // measured.
            m_Children.Add(new ChildData(new Bounds(), null, a_DatasModel[ii]));
        }        
       	
        // Started by name, so StopCoroutine with the same name can cancel a previous run.
        StopCoroutine("PoolModel");
        StartCoroutine("PoolModel");
		
    }

    /// <summary>
    /// Builds a fresh pool for each distinct template key among the entries, creating QtyToDisplay
    /// + 1 inactive renderers per key. It yields one frame after each creation, so many templates
    /// take many frames. It then copies each key's reference bounds into its entries and calls
    /// InitProgress.
    /// </summary>
    protected virtual IEnumerator PoolModel()
    {		
        m_PoolModel = new Dictionary<RData, PoolData>();
        List<RData> models = new List<RData>();

        for(int ii = 0; ii < m_Children.Count; ii++)
        {
            if(! models.Contains(m_Children[ii].m_DataModel.m_PanelScrollRef)){
                models.Add(m_Children[ii].m_DataModel.m_PanelScrollRef);
            }
        }
		

        for(int ii = 0; ii < models.Count ; ii++){
            if(! m_PoolModel.ContainsKey(models[ii]))			{				
                List<ScrollableRenderer> tmpObject = new List<ScrollableRenderer>(); 
                for(int jj = 0; jj <= QtyToDisplay; jj++){
                    ScrollableRenderer tmpModel = GeneratePoolModel(models[ii]);
                    yield return null;
                    tmpObject.Add(tmpModel);
                }
				
                if(tmpObject.Count > 0){
                    // The first renderer's bounds become the size of every entry that uses this
                    // template.
                    PoolData tmpPool = new PoolData(tmpObject[0].RendererBoundsRefresh, tmpObject);
                    m_PoolModel.Add(models[ii], tmpPool);
                }
                else{
                    Debug.LogError("[IGLOO] UiScrolllist : Error add "+ models[ii] +" To Scolllsit pool;"  );
                }
            }
        }
		
        for(int ii = 0; ii < m_Children.Count; ii++){
            m_Children[ii].m_Bounds = m_PoolModel[m_Children[ii].m_DataModel.m_PanelScrollRef].m_BoundsRef; 
        }

        InitProgress();
    }
	
    protected virtual void InitProgress()
    {
        StartCoroutine("InitProgressive");
    }
	
    /// <summary>
    /// Waits one frame, then lays the list out and fills the window one renderer per frame. Only
    /// after that does it set the done flag, freeze dragging if needed, sync the scrollbar,
    /// optionally spring to m_IndexInit, fire the end callback and restore the culling mask.
    /// </summary>
    protected IEnumerator InitProgressive()
    {
        yield return null;
        if(Children.Count > 0)
        {
            var tmpIndexInit = m_VelocityScrollToInit == 0 ? m_IndexInit : 0;
            m_Children[tmpIndexInit].m_Position = SetPosition(m_Children[tmpIndexInit].m_Bounds); 
            m_IndexCenter = tmpIndexInit; 
            // The window start is centred on the init index, or pulled back so the window ends at
            // the last entry. With 20 entries, a maximum of 5 and init 10, the start is 8 (window
            // 8..12). With init 19 it is 20 - 5 = 15. With 3 entries and init 2 the result is
            // negative and clamped to 0.
            var tmpIndexStart = tmpIndexInit + HalfQtyTodisplay >= Children.Count ? Children.Count - m_QtyMaxDisplay : tmpIndexInit - HalfQtyTodisplay;
            IndexStart = Mathf.Max(0, tmpIndexStart);

            RefreshPosition();
			
            SetAlignmentScroll();
			
            var tmpModel = GetModelIndexFromPool(IndexStart);
            // The first renderer has no placed neighbour yet, so it takes its stored position;
            // each later one is placed after its predecessor.
            AddItemInternalInit(IndexStart, tmpModel);

            for(int ii = IndexStart +1 ; ii <= IndexEnd; ii++)
            {
                var tmpModelItem = GetModelIndexFromPool(ii);
                AddItemInternal(ii, tmpModelItem, false);
                yield return null;
            }
        }
        m_InitScrollDone = true;
        CheckAutoFreezeDrag(); 

        SetScrollbars();

        // A non-zero velocity means the layout started at entry 0, so the camera now springs to
        // the requested entry.
        if(m_VelocityScrollToInit > 0 && Children.Count > 0) 
        {
            ScrollTo(m_IndexInit, m_VelocityScrollToInit);
        }
        if(m_OnEndInitScroll != null){
            m_OnEndInitScroll.Invoke();
        }

        if(m_AllowLayerAlteration)
        {
            m_Cam.cullingMask = m_LayerMaskCam;
        }

        m_InitScrollStart = false; 
    }

    /// <summary>
    /// Acts only in Border mode. If the init entry is closer to an end than half the view, the
    /// camera moves so that end entry sits on the viewport edge. Horizontal example: a view of 800
    /// and a first entry at x 0 with half width 50 give a constraint of 350. An init entry at x 200
    /// then puts the camera at 350, whose left edge at -50 matches the first entry's left edge.
    /// m_SizeViewPort is cached along the way.
    /// </summary>
    protected virtual void SetAlignmentScroll()
    {
        if(m_Alignment == Alignment.Border)
        {
            var tmpPos = m_CamTrans.localPosition;
            var tmpSizeConstraint = 0f; 
            m_SizeViewPort = GetSizeView();
            if(m_DirectionScroll == Arrangement.Horizontal)
            {
                tmpSizeConstraint = m_SizeViewPort.x/2 - m_Children[0].m_Bounds.extents.x;
                if(m_Children[m_IndexInit].m_Position.x < m_Children[0].m_Position.x + tmpSizeConstraint)
                {
                    tmpPos.x = m_Children[0].m_Position.x + tmpSizeConstraint;
                }
                else if(m_Children[m_IndexInit].m_Position.x > m_Children[Children.Count-1].m_Position.x - tmpSizeConstraint)
                {
                    tmpPos.x = m_Children[Children.Count-1].m_Position.x - tmpSizeConstraint; 
                }
            }
            else{
                // Vertical entries run toward negative y, so the constraint is negative and the
                // comparisons are reversed.
                tmpSizeConstraint = m_SizeViewPort.y/2 *-1 + m_Children[0].m_Bounds.extents.y;
                if(m_Children[m_IndexInit].m_Position.y > m_Children[0].m_Position.y + tmpSizeConstraint)
                {
                    tmpPos.y = m_Children[0].m_Position.y + tmpSizeConstraint;
                }
                else if(m_Children[m_IndexInit].m_Position.y < m_Children[Children.Count-1].m_Position.y - tmpSizeConstraint)
                {
                    tmpPos.y = m_Children[Children.Count-1].m_Position.y - tmpSizeConstraint; 
                }
            }

            m_CamTrans.localPosition = tmpPos;
        }
    }

	
    /// <summary>
    /// Places a renderer next to its already positioned neighbour and binds it to the entry;
    /// SetModel then copies the renderer position back into m_Position.
    /// </summary>
    protected virtual void AddItemInternal(int a_Index, ScrollableRenderer a_ModelObject, bool a_PositionOnStart)
    {
        ParentModel(a_ModelObject);
        a_ModelObject.transform.localPosition = RepositionVariableSize(a_Index, a_PositionOnStart);
        SetModel(a_Index, a_ModelObject);
    }
    /// <summary>
    /// Used for the first renderer of a window, which has no positioned neighbour, so it goes to
    /// the entry's stored position.
    /// </summary>
    protected virtual void AddItemInternalInit(int a_Index, ScrollableRenderer a_ModelObject)
    {
        ParentModel(a_ModelObject);        
        a_ModelObject.transform.localPosition = m_Children[a_Index].m_Position ;

        SetModel(a_Index, a_ModelObject);
    }
    /// <summary>
    /// Detaches the renderer from the entry before pooling it, so the entry no longer counts as
    /// displayed.
    /// </summary>
    protected virtual void RemoveItemInternal(int a_Index)
    {
        var tmpModel = m_Children[a_Index].m_Model;
        m_Children[a_Index].m_Model = null;
        PushRendererOnPool(tmpModel);
    }

    /// <summary>
    /// In Unity, reparenting keeps the world transform, which changes the local scale, so the
    /// prefab's local scale is restored afterwards.
    /// </summary>
    protected virtual void ParentModel(ScrollableRenderer a_ModelObject)
    {
        Vector3 scale = a_ModelObject.transform.localScale;
        a_ModelObject.transform.parent = transform; 
        a_ModelObject.transform.localScale = scale; 
    }

    /// <summary>
    /// Binds the renderer to the entry and calls OnUnPool with the entry's m_InfoModel, so the
    /// renderer can show that item.
    /// </summary>
    protected virtual void SetModel(int a_Index, ScrollableRenderer a_ModelObject)
    {
        ChildData childData = m_Children[a_Index];
        childData.m_Model = a_ModelObject;
        childData.m_Position = a_ModelObject.transform.localPosition; 
        a_ModelObject.OnUnPool(childData.m_DataModel.m_InfoModel);
    }
    #endregion

    #region  Movements

    public void ScrollToFirst(float a_Velocity)
    {
        if(m_Children.Count > 0) 
        {
            ScrollTo(0, a_Velocity, null);
        }
    }

    public void ScrollToLast(float a_Velocity)
    {
        if(m_Children.Count > 0) 
        {
            ScrollTo(m_Children.Count-1, a_Velocity, null);
        }
    }

    /// <summary>
    /// Clamped to the list: center 3 with increment -5 scrolls to entry 0, and going past the end
    /// scrolls to the last entry.
    /// </summary>
    public void ScrollIncrement(int a_Increment, float a_Velocity)
    {
        if(m_Children.Count > 0) 
        {
            int tmpIndex = Mathf.Clamp(IndexCenter + a_Increment, 0, Children.Count-1);
            ScrollTo(tmpIndex, a_Velocity, null);
        }	
    }

    public void ScrollTo(int a_Index, float a_Velocity) 
    {
        ScrollTo(a_Index, a_Velocity, null);
    }

    public void ScrollTo(object a_Object, float a_Velocity)
    {
        ScrollTo(a_Object, a_Velocity, null);
    }

    /// <summary>
    /// Finds the first entry whose m_InfoModel is the same object, compared by reference because
    /// both sides are typed object. Does nothing when no entry matches.
    /// </summary>
    public void ScrollTo(object a_Object, float a_Velocity, SpringPosition.OnFinished a_Callaback)
    {
        var tmpIndex = m_Children.FindIndex(x => x.m_DataModel.m_InfoModel == a_Object);
        if(tmpIndex >= 0)
        {
            ScrollTo(tmpIndex, a_Velocity, a_Callaback);
        }
    }

    /// <summary>
    /// Springs the camera to the entry's position clamped to CamBorderConstraint, keeping the
    /// camera's other coordinates. Vertical clamping swaps the bounds because positions decrease
    /// down the list, so the last entry has the smaller y. Each call replaces the spring's finish
    /// callback with a_Callaback.
    /// </summary>
    public virtual void ScrollTo(int a_Index, float a_Velocity, SpringPosition.OnFinished a_Callaback) 
    {
        if(a_Index < m_Children.Count && a_Index >= 0 ) 
        {
            Vector2 pos = CamBorderConstraint();
            Vector3 posDest = Vector3.zero;

            if(m_DirectionScroll == Arrangement.Horizontal)
            {
                posDest = new Vector3(Mathf.Clamp(Children[a_Index].m_Position.x, pos.x, pos.y), m_CamTrans.localPosition.y, m_CamTrans.localPosition.z);
            }
            else
            {
                posDest = new Vector3(m_CamTrans.localPosition.x, Mathf.Clamp(Children[a_Index].m_Position.y, pos.y, pos.x), m_CamTrans.localPosition.z);

            }

            SpringPosition.Begin(m_CamTrans.gameObject, posDest, a_Velocity);
            SpringPos.worldSpace = false;
            SpringPos.onFinished = a_Callaback;
        }
        else
        {
            Debug.LogWarning("[IGLOO] Scrollist: Try to scroll to index "+ a_Index + " but is out List");
            return;
        }
    }

    /// <summary>
    /// Down_Left puts the entry against the left or bottom edge of the view; Up_Right puts it
    /// against the right or top edge. Horizontal example: a view of 800 and a half width of 50 give
    /// an offset of 350. Down_Left then moves the camera to the entry's x + 350, so the view's left
    /// edge lands on the entry's left edge. This target is not clamped by CamBorderConstraint.
    /// </summary>
    public virtual void ScrollToWithAlignment(int a_Index, float a_Velocity, AlignmentScroll a_Direction, SpringPosition.OnFinished a_Callaback)
    {
        if(a_Index < m_Children.Count && a_Index >= 0 ) 
        {
            if(a_Direction == AlignmentScroll.Center){

                ScrollTo( a_Index,  a_Velocity,  a_Callaback); 
            }
            else
            {
                var tmpConstraint = 0f; 
                var tmpPos = 0f;
                var tmpVector = Vector3.zero;

                if(m_DirectionScroll == Arrangement.Horizontal)
                {
                    tmpConstraint = GetSizeView().x*0.5f - m_Children[a_Index].m_Bounds.extents.x; 
                    tmpPos = a_Direction == AlignmentScroll.Down_Left ? m_Children[a_Index].m_Position.x + tmpConstraint : m_Children[a_Index].m_Position.x - tmpConstraint; 
                    tmpVector = new Vector3(tmpPos, m_CamTrans.localPosition.y, m_CamTrans.localPosition.z);
                    
                }
                else
                {
                    tmpConstraint = GetSizeView().y*0.5f - m_Children[a_Index].m_Bounds.extents.y; 
                    tmpPos = a_Direction == AlignmentScroll.Down_Left  ? m_Children[a_Index].m_Position.y + tmpConstraint : m_Children[a_Index].m_Position.y - tmpConstraint; 
                    tmpVector = new Vector3(m_CamTrans.localPosition.x,  tmpPos, m_CamTrans.localPosition.z);
                }

                SpringPosition.Begin(m_CamTrans.gameObject,  tmpVector, a_Velocity);
                SpringPos.worldSpace = false;
                SpringPos.onFinished = a_Callaback;
            }
        }
        else
        {
            Debug.LogWarning("[IGLOO] Scrollist: Try to scroll to index "+ a_Index + " but is out List");
            return;
        }
    }

    /// <summary>
    /// Returns the camera's range on the scroll axis as (first-side limit, last-side limit). It
    /// uses the end entries' m_Position and the cached m_SizeViewPort. Center mode gives the end
    /// entries' own positions. Border mode insets them by half the view minus the first entry's
    /// half size: a first entry at x 0 with half width 50 and a view of 800 gives a minimum of 350.
    /// Needs at least one entry.
    /// </summary>
    protected virtual Vector2 CamBorderConstraint(){

        var tmpMin = float.MaxValue;
        var tmpMax = float.MaxValue;
        var tmpFirstItem = Children[0];
        var tmpLastItem = Children[Children.Count-1];
        if(m_DirectionScroll == Arrangement.Horizontal)
        {
            tmpMin = m_Alignment == Alignment.Border ? tmpFirstItem.m_Position.x + m_SizeViewPort.x/2 - tmpFirstItem.m_Bounds.extents.x: tmpFirstItem.m_Position.x;
            tmpMax = m_Alignment == Alignment.Border ? tmpLastItem.m_Position.x - m_SizeViewPort.x/2 + tmpFirstItem.m_Bounds.extents.x:  tmpLastItem.m_Position.x; 
        }
        else
        {
            tmpMin = m_Alignment == Alignment.Border ? tmpFirstItem.m_Position.y - m_SizeViewPort.y/2 + tmpFirstItem.m_Bounds.extents.y: tmpFirstItem.m_Position.y;
            tmpMax = m_Alignment == Alignment.Border ? tmpLastItem.m_Position.y + m_SizeViewPort.y/2 - tmpFirstItem.m_Bounds.extents.y : tmpLastItem.m_Position.y;
        }
        return new Vector2(tmpMin,tmpMax);
    }
    #endregion

	#region  INSERT/REMOVE
    /// <summary>
    /// Appends an entry. One renderer is generated for its template when the template has no pool
    /// yet, or when fewer than m_QtyMaxDisplay have been generated for it. If every entry fits in
    /// the window, the new last entry gets a renderer at once. Otherwise the window slides forward
    /// only when the center is within m_BufferIndex of the new end.
    /// </summary>
    public virtual void AddEntry(DataModelScroll a_ModelObject)
    {
        RData tmpModel = null;
        foreach(var key in m_PoolModel.Keys)
        {
            if(key == a_ModelObject.m_PanelScrollRef ){
                tmpModel = key;
            }
        }

        if(tmpModel == null || m_PoolModel[tmpModel].m_QtyPool < m_QtyMaxDisplay ){
            AddModelOnPool(a_ModelObject.m_PanelScrollRef, 1);
        }

        ChildData newData = new ChildData(m_PoolModel[a_ModelObject.m_PanelScrollRef].m_BoundsRef, null, a_ModelObject);
        m_Children.Add(newData);
        QtyToDisplay = m_Children.Count; 

        if(Children.Count > 1)
        {
            RefreshPosition();

            if(m_QtyMaxDisplay >= Children.Count)
            {
                var tmpModel2 = GetModelIndexFromPool(IndexEnd);
                AddItemInternal(IndexEnd, tmpModel2, false);
            }
            else if( m_Children.Count - m_IndexCenter-1 <= m_BufferIndex )
            {
                RemoveItemInternal(IndexStart);
                IndexStart++; 
                var tmpModel3 = GetModelIndexFromPool(IndexEnd);
                AddItemInternal(IndexEnd, tmpModel3, false);
            }
        }
        else
        {
            // First entry of the list: it becomes the whole window and is placed at its stored
            // position, having no neighbour.
            IndexStart = 0;
            RefreshPosition();
            SetAlignmentScroll();
            var tmpModel4 = GetModelIndexFromPool(0);
            AddItemInternalInit(IndexStart, tmpModel4);
        }
        CheckAutoFreezeDrag();
        SetScrollbars();

    }

    /// <summary>
    /// Removes an entry and keeps the window full where it can. For an entry inside the window, its
    /// renderer is released first. If at least m_QtyMaxDisplay entries remain, a neighbour just
    /// outside the window gets a renderer: at the start when the removed entry was before the
    /// center and the window can extend back, otherwise at the end, or at the start when nothing
    /// follows the end. If fewer remain, the window just shrinks. Removing an entry before the
    /// window shifts IndexStart and the center down by one.
    /// </summary>
    public virtual void RemoveEntry(int a_Index)
    {
        if(a_Index < 0 || a_Index >= m_Children.Count)
        {
            Debug.LogError("[IGLOO] UiScrolllist : Error remove index "+ a_Index +" To Scolllist"  );
            return;
        }

        if(m_Children[a_Index].m_Model != null)
        {
            RemoveItemInternal(a_Index); 
            if(m_QtyMaxDisplay <= Children.Count-1)
            {
                if(a_Index < m_IndexCenter)
                {
                    m_Children.RemoveAt(a_Index);
                    QtyToDisplay = m_Children.Count; 

                    if(m_IndexCenter > 0)
                    {
                        m_IndexCenter--;
                    }

                    if(IndexStart > 0)
                    {
                        IndexStart--;
                        var tmpModel = GetModelIndexFromPool(IndexStart);
                        AddItemInternal(IndexStart, tmpModel, true);
                    }
                    else
                    {
                        var tmpModel2 = GetModelIndexFromPool(IndexEnd);
                        AddItemInternal(IndexEnd, tmpModel2, false);
                    }
                    
                }
                else
                {
                    m_Children.RemoveAt(a_Index);
                    QtyToDisplay = m_Children.Count; 

                    if(IndexEnd <= m_Children.Count - 1)
                    {
                        var tmpModel = GetModelIndexFromPool(IndexEnd);
                        AddItemInternal(IndexEnd, tmpModel, false);
                    }
                    else
                    {
                        IndexStart--;
                        m_IndexCenter--;
                        var tmpModel = GetModelIndexFromPool(IndexStart);
                        AddItemInternal(IndexStart, tmpModel, true);
                    }
                }
            }
            else
            {
                if(a_Index <= m_IndexCenter && m_IndexCenter > 0)
                {
                    m_IndexCenter--;
                }
                m_Children.RemoveAt(a_Index);
                QtyToDisplay = m_Children.Count; 
            }
        }
        else if( a_Index < IndexStart)
        {
            m_Children.RemoveAt(a_Index);
            QtyToDisplay = m_Children.Count; 
            IndexStart--;
            m_IndexCenter--;
        }
        else
        {
            m_Children.RemoveAt(a_Index);
            QtyToDisplay = m_Children.Count; 
        }

        // Positions are recomputed for the whole list, then the drag component's ConstrainToBounds
        // is called, because the content may have shrunk under the camera.
        if(Children.Count > 0)
        {
            RefreshPositionDisplay();        

            m_DraggableCam.ConstrainToBounds(false);
            CheckAutoFreezeDrag();
            SetScrollbars();
        }

    }

    /// <summary>
    /// Inserts before the entry at a_Index. An index at or past the end becomes AddEntry, and a
    /// negative index only logs. Unlike AddEntry, an existing pool is not grown here. When the
    /// entry at a_Index holds a renderer and the window is full, one renderer is released at one
    /// end before the new entry gets one. The branches differ in which end is freed and how
    /// IndexStart and m_IndexCenter shift.
    /// </summary>
    public virtual void InsertEntry(int a_Index, DataModelScroll a_ModelObject)
    {
        if(a_Index < 0 || a_Index >= m_Children.Count)
        {
            if(a_Index >= m_Children.Count)
            { 
                AddEntry(a_ModelObject);
            }
            else
            {
                Debug.LogError("[IGLOO] UiScrolllist : Error Insert index "+ a_Index +" To Scolllist replace action by an AddEntry!"  );
            }

            return;
        }

        if(!m_PoolModel.ContainsKey(a_ModelObject.m_PanelScrollRef ))
        {
            AddModelOnPool(a_ModelObject.m_PanelScrollRef, 1);
        }

        ChildData newData = new ChildData(m_PoolModel[a_ModelObject.m_PanelScrollRef].m_BoundsRef, null, a_ModelObject);

        if(m_Children[a_Index].m_Model != null)
        {
		
            if(m_QtyMaxDisplay <= Children.Count)
            {
                if(a_Index < m_IndexCenter)
                {
                    m_Children.Insert(a_Index, newData);
                    QtyToDisplay = m_Children.Count; 
			
                    if(m_IndexCenter == 0)
                    {
                        RemoveItemInternal(IndexEnd + 1);
                        var tmpModel = GetModelIndexFromPool(a_Index);
                        AddItemInternal(a_Index, tmpModel, true);
                    }
                    else if(IndexCenter - IndexStart < m_BufferIndex)
                    {
                        RemoveItemInternal(IndexEnd + 1);
                        QtyToDisplay = m_Children.Count; 
                        var tmpModel = GetModelIndexFromPool(a_Index);
                        AddItemInternal(a_Index, tmpModel, true);      
                        m_IndexCenter++;
                    }
                    else
                    {
                        if(a_Index > IndexStart)
                        {
                            RemoveItemInternal(IndexStart);
                            var tmpModel = GetModelIndexFromPool(a_Index);
                            AddItemInternal(a_Index, tmpModel, true);      
                        }
                        IndexStart++;
                        m_IndexCenter++; 

                    }

                }
                else
                {
                    // True places the new renderer before the entry that now follows it; false
                    // places it after the entry that precedes it.
                    bool tmpFirstIndex = false;
                    if(m_IndexCenter == (Children.Count-1) )
                    {
                        RemoveItemInternal(IndexStart);
                        IndexStart ++;
                        m_IndexCenter++;
                        m_Children.Insert(a_Index, newData);
                        QtyToDisplay = m_Children.Count; 
                    }
                    else if(m_IndexCenter == 0)
                    {
                        m_Children.Insert(a_Index, newData);
                        QtyToDisplay = m_Children.Count; 
                        RemoveItemInternal(IndexEnd+1);
                        tmpFirstIndex = true;
                    }
                    else if(IndexEnd - IndexCenter < m_BufferIndex)
                    {
                        RemoveItemInternal(IndexStart);
                        m_Children.Insert(a_Index, newData);
                        QtyToDisplay = m_Children.Count; 
                        IndexStart ++;
                    }
                    else
                    {
                        RemoveItemInternal(IndexEnd);
                        m_Children.Insert(a_Index, newData);
                        QtyToDisplay = m_Children.Count; 
                    }               
                    var tmpModel = GetModelIndexFromPool(a_Index);
                    AddItemInternal(a_Index, tmpModel, tmpFirstIndex);
                }
            }
            else
            {
                // Window not yet full: the new entry simply gets a renderer. The center index
                // moves up when the insertion is at or before it, because the center entry shifted
                // one place.
                if(a_Index <= m_IndexCenter)
                {
                    m_Children.Insert(a_Index, newData);
                    var tmpModel = GetModelIndexFromPool(a_Index);
                    AddItemInternal(a_Index, tmpModel, true);
                    m_IndexCenter++;
                }
                else
                {
                    m_Children.Insert(a_Index, newData);
                    var tmpModel = GetModelIndexFromPool(a_Index);
                    AddItemInternal(a_Index, tmpModel, false);

                }
                QtyToDisplay = m_Children.Count; 
            }
        }
        else if( a_Index < IndexStart)
        {
            // Inserted before the window: only the indices shift, and no renderer changes.
            m_Children.Insert(a_Index, newData);
            QtyToDisplay = m_Children.Count; 
            IndexStart ++;
            m_IndexCenter++;
        }
        else
        {
            m_Children.Insert(a_Index, newData);
            QtyToDisplay = m_Children.Count; 
        }



        // With the indices settled, every position is recomputed and the live renderers are moved.
        // The camera then springs toward the center entry at speed 200, since that entry may have
        // moved.
        RefreshPositionDisplay();
        CheckAutoFreezeDrag(); 
        SetScrollbars();

               
        ScrollTo(m_IndexCenter,200); 
    }
    /// <summary>
    /// Replaces the entry's data. A renderer inside the window receives it at once; others get it
    /// from m_InfoModel through OnUnPool when they scroll into view.
    /// </summary>
    public virtual void RefreshEntry(int a_Index, object a_DataModel)
    {
        if(a_Index < 0 || a_Index >= m_Children.Count)
        {
            Debug.LogError("[IGLOO] UiScrolllist : Error Refresh index "+ a_Index +" To Scolllist"  );
            return;
        }
        m_Children[a_Index].m_DataModel.m_InfoModel = a_DataModel;
        if(a_Index >= IndexStart && a_Index <= IndexEnd){
            m_Children[a_Index].m_Model.DataModel = a_DataModel; 
        }

    }
    #endregion

    #region POOL

    /// <summary>
    /// Returns every live renderer to the pool, destroys all pooled renderers, empties the entry
    /// list and resets the init flags so InitScrollList can run again. The camera position and the
    /// pool holder object are left as they are.
    /// </summary>
    public virtual void Clear()
    {
        m_ClearProcessActive = true; 
        foreach(ChildData child in m_Children)
        {
            if(child.m_Model != null)
            {
                PushRendererOnPool(child.m_Model);
            }
        }
        ClearPool(); 
        Children.Clear(); 
        m_InitScrollStart = false;
        m_InitScrollDone = false; 
        QtyToDisplay = 0; 
        m_ClearProcessActive = false; 
        SetScrollbars();
    }

    /// <summary>
    /// Generates a_Qty renderers for a template, logging and skipping any that lack a
    /// ScrollableRenderer. A new key gets a PoolData sized from the first generated renderer. An
    /// existing key receives the renderers and a higher m_QtyPool.
    /// </summary>
    protected virtual void AddModelOnPool(RData a_Model, int a_Qty)
    {
        List<ScrollableRenderer> tmpPool = new List<ScrollableRenderer>(); 
        for(int ii = 0; ii < a_Qty ; ii++){
            ScrollableRenderer tmpModel = GeneratePoolModel(a_Model);
            if(tmpModel != null)
            {
                tmpPool.Add(tmpModel); 
            }
            else{
                Debug.LogError("[IGLOO] UIScrollList : Error Find InfoModel on instantiate "+ a_Model +" To ScollList pool."  );            
            }
        }
		
        if(tmpPool.Count > 0 )
        { 
            if(!m_PoolModel.ContainsKey(a_Model))
            {
                PoolData tmpPoolData = new PoolData(tmpPool[0].RendererBoundsRefresh, tmpPool);
                m_PoolModel.Add(a_Model, tmpPoolData);   
            }
            else
            {
                m_PoolModel[a_Model].m_InfosModels.AddRange(tmpPool);
                m_PoolModel[a_Model].m_QtyPool += tmpPool.Count;
            }

        }
        else{
            Debug.LogError("[IGLOO] UIScrolllist : Error add "+ a_Model +" To ScollList pool."  );
        }		
    }

    protected virtual ScrollableRenderer GetModelIndexFromPool(int a_Index)
    {
        ScrollableRenderer tmpModel;
        tmpModel = GetModelFromPool(m_Children[a_Index].m_DataModel.m_PanelScrollRef);
        return tmpModel;
    }

    /// <summary>
    /// Hands out the first idle renderer for the template. When the pool is empty, a new one is
    /// instantiated straight from the template; this path sets neither UIDragCameraRef nor bounds
    /// and does not raise m_QtyPool. The renderer is then parented under the list with its scale
    /// kept, and activated. An unknown key logs and returns null.
    /// </summary>
    protected virtual ScrollableRenderer GetModelFromPool(RData a_Model)
    {
        ScrollableRenderer tmpModel = null;
        if(m_PoolModel.ContainsKey(a_Model))
        {
            if(m_PoolModel[a_Model].m_InfosModels.Count > 0)
            {
                tmpModel = m_PoolModel[a_Model].m_InfosModels[0]; 
                m_PoolModel[a_Model].m_InfosModels.RemoveAt(0); 
            }
            else
            {
                tmpModel = ((GameObject)MonoBehaviour.Instantiate(a_Model.target)).GetComponent<ScrollableRenderer>();
                if(tmpModel != null)
                {
                    tmpModel.m_RDataRef = a_Model;
                }
                else{
                    Debug.LogError("[IGLOO] UiScrolllist : Error add "+ a_Model +" To Scolllsit pool;"  );
                }
            }
        }
        else
        {
            Debug.LogError("UIScrollList :: GetModelFromPool ERROR - Cannot find model: " + a_Model.ToString() );
            return null;
        }

        Vector3 scale = tmpModel.transform.localScale; 
        tmpModel.transform.parent = m_Trans; 
        tmpModel.transform.localScale = scale; 
        tmpModel.gameObject.SetActive(true); 

        return tmpModel;
    }

    /// <summary>
    /// A renderer that knows its template gets OnPool, moves under the pool holder, is deactivated
    /// and joins its key's pool. The pool is created from this renderer's bounds if it is missing.
    /// A renderer without a template is destroyed instead.
    /// </summary>
    protected virtual void PushRendererOnPool(ScrollableRenderer a_PoolModel)
    {
		
        if( !RData.IsNullOrEmpty(a_PoolModel.m_RDataRef))
        {
            a_PoolModel.OnPool(); 
            a_PoolModel.transform.parent = m_PoolTrans;
            a_PoolModel.gameObject.SetActive(false);
            if(m_PoolModel.ContainsKey(a_PoolModel.m_RDataRef))
            {
                m_PoolModel[a_PoolModel.m_RDataRef].m_InfosModels.Add(a_PoolModel); 
            }
            else{
                var tmpList = new List<ScrollableRenderer>();
                tmpList.Add(a_PoolModel);
                var tmpPoolData = new PoolData(a_PoolModel.RendererBoundsRefresh, tmpList);
                m_PoolModel.Add(a_PoolModel.m_RDataRef,tmpPoolData);
            }
        }
        else{
            Destroy(a_PoolModel.gameObject);
        }

    }

    /// <summary>
    /// Instantiates the template's target and parks it under the pool holder, keeping its local
    /// scale. It links the renderer to its key and to the drag camera, and calls CalculBounds
    /// before deactivating it.
    /// </summary>
    protected virtual ScrollableRenderer GeneratePoolModel(RData a_Model)
    {

        ScrollableRenderer tmpModel = (((GameObject)MonoBehaviour.Instantiate(a_Model.target))).GetComponent<ScrollableRenderer>();
        if(tmpModel != null)
        {
            Vector3 scale = tmpModel.transform.localScale; 
            tmpModel.transform.parent = m_PoolTrans;
            tmpModel.transform.localScale = scale; 
            tmpModel.m_RDataRef = a_Model;
            tmpModel.UIDragCameraRef = m_DraggableCam; 
            tmpModel.CalculBounds();
            tmpModel.gameObject.SetActive(false);
        }
        return tmpModel;
    }

    /// <summary>
    /// Destroys only idle renderers. Clear pushes the live ones into the pool first, so they are
    /// destroyed here as well.
    /// </summary>
    protected virtual void ClearPool()
    {
        foreach(RData key in m_PoolModel.Keys)
        {
            foreach(ScrollableRenderer model in m_PoolModel[key].m_InfosModels)
            {
                Destroy(model.gameObject);
            }
            m_PoolModel[key].m_InfosModels.Clear();
        }
        m_PoolModel.Clear();
    }
    #endregion

    #region  OTHER
    /// <summary>
    /// Does nothing for an empty list, leaving the previous freeze state in place.
    /// </summary>
    protected virtual void CheckAutoFreezeDrag()
    {
        if(!m_AutoFreezeDrag)
        {
            return; 
        }

        if(m_Children.Count > 0){
            FreezeDrag = AllRenderCanBeDisplay();
        }
    }

    /// <summary>
    /// True when the list's scroll-axis length is at most the view length. An empty list gives 0
    /// &lt;= 0, so true.
    /// </summary>
    protected virtual bool AllRenderCanBeDisplay()
    {
        var tmpSizeView = 0f;
        var tmpSizeList = 0f; 
        if(m_Children.Count > 0){
            if(m_DirectionScroll == Arrangement.Horizontal)
            {
                tmpSizeList = GetSizeScroll().x; 
                tmpSizeView = GetSizeView().x;
            }
            else{
                tmpSizeList = GetSizeScroll().y; 
                tmpSizeView = GetSizeView().y;
            }
        }
        return tmpSizeList <= tmpSizeView;

    }

    protected virtual void RefreshValueDimensions()
    {
        m_SizeScrollList = GetSizeScroll(); 
        m_SizeViewPort = GetSizeView();
    }

    /// <summary>
    /// Distance from the outer edge of the first entry to the outer edge of the last, read from
    /// m_Position and m_Bounds. A first entry at x 0 and a last at x 900, each of half width 50,
    /// give 1000. Valid only once positions have been computed.
    /// </summary>
    protected virtual Vector2 GetSizeScroll()
    {
        Vector2 v = Vector2.zero;

        if(m_Children.Count > 0)
        {
            var tmpFirst = m_Children[0]; 
            var Last = m_Children[m_Children.Count-1]; 
            v.x = Mathf.Abs((Last.m_Position.x + Last.m_Bounds.extents.x) - (tmpFirst.m_Position.x - tmpFirst.m_Bounds.extents.x) );
            v.y = Mathf.Abs((tmpFirst.m_Position.y + tmpFirst.m_Bounds.extents.y) - (Last.m_Position.y - Last.m_Bounds.extents.y));   
        }

        return v;
    }

    /// <summary>
    /// Camera pixel size scaled by the root's pixelSizeAdjustment.
    /// </summary>
    protected virtual Vector2 GetSizeView()
    {
        Vector2 v = Vector2.zero;
        v.x = m_Cam.pixelWidth * Root.pixelSizeAdjustment;
        v.y = m_Cam.pixelHeight * Root.pixelSizeAdjustment;

        return v;
    }

    /// <summary>
    /// Recaches the sizes, then sizes the bar as view over list, capped at 1: 800 over 2000 gives
    /// 0.4. With no entries the list size is 0, and the division never yields a ratio below 1, so
    /// the bar is full size with its foreground hidden. Clearing m_IgnoreScrollbarEvent at the end
    /// re-enables scrollbar input, including after InitScrollList set it.
    /// </summary>
    public virtual void SetScrollbars()
    {
        RefreshValueDimensions(); 

        if(m_ScrollBar != null)
        {

            float tmpRatioScrollBar = m_DirectionScroll == Arrangement.Horizontal ? m_SizeViewPort.x/ m_SizeScrollList.x : m_SizeViewPort.y/ m_SizeScrollList.y; 
            m_ScrollBar.barSizeNoDelegate = tmpRatioScrollBar < 1 ? tmpRatioScrollBar : 1; 

            if(m_ShowScrollBars == ShowCondition.OnlyIfNeeded)
            {
                m_ScrollBar.gameObject.SetActive(tmpRatioScrollBar < 1);
            }
            if(tmpRatioScrollBar < 1)
            {
                SetValueScrollBar();
            }

            m_ScrollBar.foregroundWidget.gameObject.SetActive(tmpRatioScrollBar < 1);
        }
        m_IgnoreScrollbarEvent = false;
    }

    void OnPanelChange ()
    {
        if(m_IgnoreScrollUpdate){
            return;
        }
        SetValueScrollBar();
    }

    /// <summary>
    /// Maps the camera's offset from the first entry onto 0..1 over the camera's travel range.
    /// Center example: a list 1000 long with end half widths of 50 gives a range of 900, so a
    /// camera 450 past the first entry gives 0.5. Border mode first removes its starting inset and
    /// uses list length minus view as the range. Vertical lists measure downward, as first y minus
    /// camera y. Values up to 0.001 snap to 0.
    /// </summary>
    void SetValueScrollBar(){
        if(Children.Count > 0 && m_ScrollBar != null )
        {	
            float pos = 0f;
            float value = 0f;
            float constraint = 0f;
            if(m_DirectionScroll == Arrangement.Horizontal)
            {
                pos = m_CamTrans.localPosition.x - m_Children[0].m_Position.x;
                if(m_Alignment == Alignment.Border){
                    pos -= m_SizeViewPort.x*0.5f - m_Children[0].m_Bounds.extents.x; 
                }
                pos = pos < 0f ? 0f : pos; 
                constraint =  m_Alignment == Alignment.Center? m_SizeScrollList.x - m_Children[0].m_Bounds.extents.x - m_Children[Children.Count-1].m_Bounds.extents.x : m_SizeScrollList.x - m_SizeViewPort.x;
                value = pos / constraint;
            } 
            else   
            {
                pos = m_Children[0].m_Position.y - m_CamTrans.localPosition.y ;
                if(m_Alignment == Alignment.Border){
                    pos -= m_SizeViewPort.y* 0.5f - m_Children[0].m_Bounds.extents.y; 
                }
                pos = pos < 0f ? 0f : pos; 
                constraint =  m_Alignment == Alignment.Center? m_SizeScrollList.y - m_Children[0].m_Bounds.extents.y - m_Children[Children.Count-1].m_Bounds.extents.y : m_SizeScrollList.y - m_SizeViewPort.y;
                value = pos / constraint;
            } 
            // Marks this write as coming from code, so the onChange it triggers is consumed by
            // OnChangeValueScrollBar instead of moving the camera.
            m_IgnoreScrollbarEvent = true; 
            m_ScrollBar.value = value > 0.001f ? value : 0f; ; 
        }
    }

    /// <summary>
    /// Inverse of SetValueScrollBar: turns the bar value back into a camera position measured from
    /// the first entry, with the same range and Border inset. It is ignored until InitProgressive
    /// finishes. When the change came from code, it only clears the flag.
    /// </summary>
    void OnChangeValueScrollBar(){

        if(!m_InitScrollDone)
        {
            return;
        }

        if(!m_IgnoreScrollbarEvent)
        {
        	
            // Stops the camera-move check in LateUpdate from writing the bar back while the user
            // moves it, until OnDragFinishedValueScrollBar clears the flag.
            m_IgnoreScrollUpdate = true;
            // Starts from the whole first-entry position, so the camera's other coordinates are
            // also taken from that entry.
            Vector3 pos = m_Children[0].m_Position;
            if(m_DirectionScroll == Arrangement.Horizontal)
            {
                if(m_Alignment== Alignment.Center)
                {
                    pos.x += m_ScrollBar.value * (m_SizeScrollList.x - m_Children[0].m_Bounds.extents.x - m_Children[Children.Count-1].m_Bounds.extents.x);
                }
                else
                {
                    pos.x += m_SizeViewPort.x*0.5f - m_Children[0].m_Bounds.extents.x + m_ScrollBar.value * (m_SizeScrollList.x - m_SizeViewPort.x);
                }
                
            }
            else{
				
            	
                if(m_Alignment== Alignment.Center)
                {
                    pos.y -= m_ScrollBar.value * (m_SizeScrollList.y - m_Children[0].m_Bounds.extents.y - m_Children[Children.Count-1].m_Bounds.extents.y);
                }
                else
                {
                    pos.y -= m_SizeViewPort.y*0.5f - m_Children[0].m_Bounds.extents.y + m_ScrollBar.value * (m_SizeScrollList.y - m_SizeViewPort.y);
                }
                
            }
            m_CamTrans.localPosition = pos; 

        }
        else
        {
            m_IgnoreScrollbarEvent = false;
        }
    }

    void OnDragFinishedValueScrollBar()
    {
        m_IgnoreScrollUpdate = false;
    }

    /// <summary>
    /// Acts only for OnlyIfDrag. Alpha rises by 6 per second while the drag momentum exceeds 0.01
    /// and falls by 3 per second otherwise, using RealTime.deltaTime. A full fade therefore takes
    /// about 0.17 s in and 0.33 s out.
    /// </summary>
    void FadeScrollBar()
    {
        if(m_ShowScrollBars == ShowCondition.OnlyIfDrag)
        {
            float delta = RealTime.deltaTime;
            bool shouldBeShown = false;
            shouldBeShown = m_DraggableCam.currentMomentum.magnitude > 0.01f ? true : false;   

            if(m_ScrollBar != null)
            {
                float alpha = m_ScrollBar.alpha;
                alpha += shouldBeShown ? delta * 6f : -delta * 3f;
                alpha = Mathf.Clamp01(alpha);
                if (m_ScrollBar.alpha != alpha)
                { 
                    m_ScrollBar.alpha = alpha;
                }
            }
        }
    }
    #endregion
}
