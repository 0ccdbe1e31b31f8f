/*
 * Tests UIScrollList and UIScrollListWheel on a scene built in code. A list keeps a data entry per
 * child with its position, creates renderers only for a window of entries around the centre, and
 * scrolls by moving a camera. BuildList registers a 200 by 100 row prefab and wires the list,
 * camera and scroll bar. InitAndWait fills the list and waits for its ready callback. Tests then
 * add, remove, scroll, drag and wrap, and compare what Shown returns.
 */
using System.Collections.Generic;

public class ScrollListTests : GameTest
{
	private static readonly RData ROW = new RData("Tests", "Row", typeof(GameObject));

	/// <summary>
	/// What a screen with a scroll list holds: the UI root, the list's panel and holder, the list's
	/// camera with its drag script and viewport, a scroll bar; the entries' prefab is a blank renderer
	/// 200 by 100 whose entries forward drags to the list's camera.
	/// </summary>
	private static T BuildList<T>(UIScrollList.Arrangement aArrangement, bool aWithScrollBar = true) where T : UIScrollList
	{
		// The guide widget gives each entry its size, so horizontal entries are spaced 200 apart
		// and vertical ones 100.
		GameObject lRow = Resources.NewPrefab("Row", typeof(ScrollableRenderer), typeof(UIDragScrollCamera));
		GameObject lGuide = Resources.NewPrefab("Guide", typeof(UIWidget));
		lGuide.transform.SetParent(lRow.transform, false);
		lGuide.GetComponent<UIWidget>().width = 200;
		lGuide.GetComponent<UIWidget>().height = 100;
		lRow.GetComponent<ScrollableRenderer>().m_SizorGuide = lGuide.GetComponent<UIWidget>();
		Resources.Register(ROW.ToString(), lRow);

		GameObject lRoot = new GameObject("UIRoot", typeof(UIRoot));
		GameObject lPanel = new GameObject("Panel", typeof(UIPanel), typeof(UIScreen));
		lPanel.transform.SetParent(lRoot.transform, false);
		GameObject lHolder = new GameObject("Holder");
		lHolder.transform.SetParent(lPanel.transform, false);
		GameObject lCamera = new GameObject("ScrollCamera", typeof(Camera), typeof(UIDraggableScrollCamera), typeof(UIViewport));
		lCamera.transform.SetParent(lRoot.transform, false);
		lCamera.GetComponent<UIViewport>().sourceCamera = lCamera.camera;
		GameObject lList = new GameObject("List");
		// The list object stays inactive until its component has the camera, the direction and the
		// scroll bar, so the list starts with all of them set.
		lList.SetActive(false);
		lList.transform.SetParent(lHolder.transform, false);
		T lScroll = lList.AddComponent<T>();
		lScroll.m_Cam = lCamera.camera;
		lScroll.m_DirectionScroll = aArrangement;
		if (aWithScrollBar)
		{
			GameObject lBar = new GameObject("ScrollBar", typeof(UIScrollBar));
			GameObject lForeground = new GameObject("Foreground", typeof(UIWidget));
			lForeground.transform.SetParent(lBar.transform, false);
			lBar.GetComponent<UIScrollBar>().foregroundWidget = lForeground.GetComponent<UIWidget>();
			lScroll.m_ScrollBar = lBar.GetComponent<UIScrollBar>();
		}
		lList.SetActive(true);
		// One frame lets the list finish starting before the test uses it.
		Frame();
		return lScroll;
	}

	private static List<DataModelScroll> Entries(int aCount, string aPrefix = "item ")
	{
		List<DataModelScroll> lEntries = new List<DataModelScroll>();
		for (int i = 0; i < aCount; i++)
		{
			lEntries.Add(new DataModelScroll(ROW, aPrefix + i));
		}
		return lEntries;
	}

	/// <summary>
	/// The data of the renderers the list shows, in list order.
	/// </summary>
	private static List<object> Shown(UIScrollList aList)
	{
		List<object> lShown = new List<object>();
		foreach (UIScrollList.ChildData lChild in aList.Children)
		{
			// Children without a renderer lie outside the window and are skipped. Shown ones must
			// be active, placed at their child position and bound to their entry's data.
			if (lChild.m_Model != null)
			{
				Assert.True(lChild.m_Model.gameObject.activeSelf);
				Assert.Equal(lChild.m_Position, lChild.m_Model.transform.localPosition);
				Assert.Equal(lChild.m_DataModel.m_InfoModel, lChild.m_Model.DataModel);
				lShown.Add(lChild.m_Model.DataModel);
			}
		}
		return lShown;
	}

	/// <summary>
	/// A press on the centred entry, a drag of aDelta and the release, then aSeconds of gliding.
	/// </summary>
	private static void DragAndGlide(UIScrollList aList, float aDelta, float aSeconds)
	{
		GameObject lCentre = aList.Children[aList.IndexCenter].m_Model.gameObject;
		lCentre.SendMessage("OnPress", true);
		lCentre.SendMessage("OnDrag", new Vector2(aDelta, 0f));
		lCentre.SendMessage("OnPress", false);
		Run(aSeconds);
	}

	private static void InitAndWait(UIScrollList aList, int aStart, int aWindow, List<DataModelScroll> aEntries)
	{
		bool lDone = false;
		aList.InitScrollList(aStart, aWindow, aEntries, () => lDone = true);
		// Init finishes through its callback. Waiting is capped at 100 frames, so a callback that
		// never comes fails the assertion instead of hanging.
		for (int i = 0; i < 100 && !lDone; i++)
		{
			Frame();
		}
		Assert.True(lDone);
		Assert.True(aList.IsInited);
	}

	[Fact]
	public void InitShowsOnlyTheWindowAroundTheStartAndScrollingMovesIt()
	{
		UIScrollList lList = BuildList<UIScrollList>(UIScrollList.Arrangement.Horizontal);
		List<object> lUpdates = new List<object>();
		InitAndWait(lList, 10, 5, Entries(20));
		// A window of 5 around start 10 shows two entries on each side, 8 to 12, and the camera
		// sits on entry 10.
		Assert.Equal(new object[] { "item 8", "item 9", "item 10", "item 11", "item 12" }, Shown(lList));
		Assert.Equal(10, lList.IndexCenter);
		Assert.Equal(200f, lList.Children[11].m_Position.x - lList.Children[10].m_Position.x);
		Assert.Equal(lList.Children[10].m_Position.x, lList.m_Cam.transform.localPosition.x);
		// Entries sit half a guide size off the axis: y is 50 here, and x is 100 for the vertical
		// list below.
		Assert.Equal(50f, lList.Children[10].m_Position.y);

		int lCentre = -1;
		lList.OnCenterIndexChanged += aIndex => lCentre = aIndex;
		// Moving the camera directly to entry 13 raises OnCenterIndexChanged on the next frame and
		// slides the window to entries 11 to 15.
		lList.m_Cam.transform.localPosition = new Vector3(lList.Children[13].m_Position.x, 0f, 0f);
		Frame();
		Assert.Equal(13, lCentre);
		Assert.Equal(new object[] { "item 11", "item 12", "item 13", "item 14", "item 15" }, Shown(lList));
		Assert.Equal(1, GameObject.Find("PoolScroll").transform.childCount);

		UIScrollList lVertical = BuildList<UIScrollList>(UIScrollList.Arrangement.Vertical);
		InitAndWait(lVertical, 0, 3, Entries(6));
		Assert.Equal(new object[] { "item 0", "item 1", "item 2" }, Shown(lVertical));
		// Vertical entries run downwards, 100 apart.
		Assert.Equal(-100f, lVertical.Children[1].m_Position.y - lVertical.Children[0].m_Position.y);
		Assert.Equal(100f, lVertical.Children[0].m_Position.x);
		lVertical.ScrollTo(2, 8f);
		Run(3f);
		// The scroll bar value is the centre index over the last index: 2 / 5 for six entries.
		Assert.Equal(2f / 5f, lVertical.m_ScrollBar.value, 2);
		lVertical.Clear();
		Frame();
		// A start past the end is clamped to the last index, 5 for six entries.
		InitAndWait(lVertical, 9, 3, Entries(6));
		Assert.Equal(5, lVertical.IndexCenter);
	}

	[Fact]
	public void EntriesAreAddedInsertedRemovedRefreshedAndCleared()
	{
		UIScrollList lList = BuildList<UIScrollList>(UIScrollList.Arrangement.Horizontal);
		InitAndWait(lList, 0, 4, Entries(3));
		lList.AddEntry(new DataModelScroll(ROW, "added"));
		Assert.Equal(new object[] { "item 0", "item 1", "item 2", "added" }, Shown(lList));
		// With a window of 4, the fifth child has no renderer, so the shown list still has four
		// entries.
		lList.InsertEntry(1, new DataModelScroll(ROW, "inserted"));
		Assert.Equal(5, lList.Children.Count);
		Assert.Equal("inserted", lList.Children[1].m_DataModel.m_InfoModel);
		Assert.Equal(new object[] { "item 0", "inserted", "item 1", "item 2" }, Shown(lList));
		lList.RemoveEntry(0);
		Assert.Equal(new object[] { "inserted", "item 1", "item 2", "added" }, Shown(lList));
		// Removing the first entry respaces the rest 200 apart.
		for (int i = 1; i < lList.Children.Count; i++)
		{
			Assert.Equal(200f, lList.Children[i].m_Position.x - lList.Children[i - 1].m_Position.x);
		}
		lList.RefreshEntry(2, "refreshed");
		Assert.Equal("refreshed", lList.Children[2].m_Model.DataModel);

		// Clear empties the children, and after a frame no renderer is left. The list can then be
		// initialised again.
		lList.Clear();
		Frame();
		Assert.Empty(lList.Children);
		Assert.Empty(Object.FindObjectsOfType<ScrollableRenderer>());
		InitAndWait(lList, 0, 4, Entries(2, "again "));
		Assert.Equal(new object[] { "again 0", "again 1" }, Shown(lList));
		lList.Clear();
		Frame();
		InitAndWait(lList, 5, 5, Entries(6));
		lList.RemoveEntry(2);
		// After the removal only five entries remain, and a window of 5 shows them all.
		Assert.Equal(new object[] { "item 0", "item 1", "item 3", "item 4", "item 5" }, Shown(lList));
	}

	[Fact]
	public void ScrollingSpringsToTheEntryAndTheScrollBarFollows()
	{
		UIScrollList lList = BuildList<UIScrollList>(UIScrollList.Arrangement.Horizontal);
		InitAndWait(lList, 0, 7, Entries(12));
		// Twelve entries against a window of 7 make the bar smaller than its track, and the bar
		// starts at 0.
		Assert.Equal(0f, lList.m_ScrollBar.value);
		Assert.True(lList.m_ScrollBar.barSize < 1f);
		int lArrived = 0;
		// The arrival callback runs once. The camera ends on entry 6 and the bar reads 6 / 11.
		lList.ScrollTo(6, 8f, () => lArrived++);
		Run(3f);
		Assert.Equal(1, lArrived);
		Assert.Equal(lList.Children[6].m_Position.x, lList.m_Cam.transform.localPosition.x, 2);
		Assert.Equal(6, lList.IndexCenter);
		Assert.Equal(6f / 11f, lList.m_ScrollBar.value, 2);

		// ScrollTo also accepts an entry's data. ScrollIncrement moves relative to the centre, so
		// 9 - 2 = 7.
		lList.ScrollTo(lList.Children[9].m_DataModel.m_InfoModel, 8f);
		Run(3f);
		Assert.Equal(9, lList.IndexCenter);
		lList.ScrollIncrement(-2, 8f);
		Run(3f);
		Assert.Equal(7, lList.IndexCenter);
		lList.ScrollToLast(8f);
		Run(3f);
		Assert.Equal(11, lList.IndexCenter);
		Assert.Equal(1f, lList.m_ScrollBar.value, 2);
		lList.ScrollToFirst(8f);
		Run(3f);
		Assert.Equal(0, lList.IndexCenter);
		lList.ScrollToWithAlignment(5, 8f, UIScrollList.AlignmentScroll.Down_Left, null);
		Run(3f);
		// Down_Left places the camera 1024 / 2 - 100 = 412 past the entry; the drag check below
		// starts from that offset.
		Assert.Equal(lList.Children[5].m_Position.x + 1024f / 2f - 100f, lList.m_Cam.transform.localPosition.x, 2);

		GameObject lCentre = lList.Children[lList.IndexCenter].m_Model.gameObject;
		lCentre.SendMessage("OnPress", true);
		// While the entry is pressed, a drag of 300 moves the camera back by 300 at once.
		lCentre.SendMessage("OnDrag", new Vector2(300f, 0f));
		Assert.Equal(lList.Children[5].m_Position.x + 412f - 300f, lList.m_Cam.transform.localPosition.x, 2);

		UIScrollList lShort = BuildList<UIScrollList>(UIScrollList.Arrangement.Horizontal);
		// OnlyIfNeeded hides the bar when three entries fit a window of 4, and the list freezes
		// dragging.
		lShort.m_ShowScrollBars = UIScrollList.ShowCondition.OnlyIfNeeded;
		InitAndWait(lShort, 0, 4, Entries(3));
		Assert.False(lShort.m_ScrollBar.gameObject.activeSelf);
		Assert.True(lShort.FreezeDrag);
	}

	[Fact]
	public void WheelWrapsAroundWhenSwitchedOnWithEnoughEntries()
	{
		UIScrollListWheel lWheel = BuildList<UIScrollListWheel>(UIScrollList.Arrangement.Horizontal, false);
		lWheel.m_WheelScroll = true;
		// With wrapping on, the window around entry 0 takes entries from the end, so item 7 sits
		// before the centre and items 1 and 2 after it.
		InitAndWait(lWheel, 0, 5, Entries(8));
		List<object> lShown = Shown(lWheel);
		Assert.Equal(5, lShown.Count);
		Assert.Contains("item 7", lShown);
		Assert.Contains("item 0", lShown);
		Assert.Contains("item 2", lShown);
		int lArrived = 0;
		lWheel.ScrollTo(7, 8f, () => lArrived++);
		Run(3f);
		Assert.Equal(1, lArrived);
		lShown = Shown(lWheel);
		Assert.Contains("item 0", lShown);
		Assert.Contains("item 5", lShown);

		float lStart = lWheel.m_Cam.transform.localPosition.x;
		DragAndGlide(lWheel, -1000f, 3f);
		float lCamera = lWheel.m_Cam.transform.localPosition.x;
		// the drag, then its momentum damped to 0.7 a frame: 1000 + 1000 / 0.3
		Assert.Equal(lStart + 1000f / 0.3f + 1000f, lCamera, 1);
		// The glide ends snapped to within half an entry width of the centre entry.
		Assert.InRange(lCamera - lWheel.Children[lWheel.IndexCenter].m_Position.x, -100f, 100f);
		Assert.Equal(5, Shown(lWheel).Count);

		lWheel.ScrollTo(3, 8f, null);
		Run(3f);
		// Inserting at index 4, after centre 3, adds the entry to the right of the window.
		// Inserting at the centre index makes the new entry the centre. Inserting at 2, before it,
		// moves the centre index up so the entry "at" stays centred.
		lWheel.InsertEntry(4, new DataModelScroll(ROW, "after"));
		Assert.Equal(new object[] { "item 1", "item 2", "item 3", "after", "item 4" }, Shown(lWheel));
		lWheel.InsertEntry(3, new DataModelScroll(ROW, "at"));
		Assert.Equal(new object[] { "item 1", "item 2", "at", "item 3", "after" }, Shown(lWheel));
		lWheel.InsertEntry(2, new DataModelScroll(ROW, "before"));
		Assert.Equal(new object[] { "before", "item 2", "at", "item 3", "after" }, Shown(lWheel));
		lWheel.AddEntry(new DataModelScroll(ROW, "added"));
		lWheel.RemoveEntry(lWheel.IndexCenter);
		Assert.Equal(5, Shown(lWheel).Count);

		// Without m_WheelScroll the wheel list does not wrap: the window starts at item 0 and a
		// long drag stops on the last entry, 7.
		UIScrollListWheel lPlain = BuildList<UIScrollListWheel>(UIScrollList.Arrangement.Horizontal, false);
		InitAndWait(lPlain, 0, 5, Entries(8));
		Assert.Equal(new object[] { "item 0", "item 1", "item 2", "item 3", "item 4" }, Shown(lPlain));
		DragAndGlide(lPlain, -3000f, 3f);
		Assert.Equal(lPlain.Children[7].m_Position.x, lPlain.m_Cam.transform.localPosition.x, 1);

		lWheel.Clear();
		Frame();
		InitAndWait(lWheel, 7, 5, Entries(8));
		Assert.Equal(7, lWheel.IndexCenter);
		RData lOther = new RData("Tests", "Other", typeof(GameObject));
		// A second RData is registered to the same prefab, and the renderer of the entry added
		// with it keeps that RData in m_RDataRef.
		Resources.Register(lOther.ToString(), ROW.target);
		lWheel.AddEntry(new DataModelScroll(lOther, "other"));
		Assert.Equal(lOther, lWheel.Children[8].m_Model.m_RDataRef);
		// Six entries with a window of 5 are enough for the wrapping wheel to keep dragging
		// enabled.
		UIScrollListWheel lSix = BuildList<UIScrollListWheel>(UIScrollList.Arrangement.Horizontal, false);
		lSix.m_WheelScroll = true;
		InitAndWait(lSix, 0, 5, Entries(6));
		Assert.False(lSix.FreezeDrag);
	}
}
