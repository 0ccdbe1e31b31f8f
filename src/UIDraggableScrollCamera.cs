using UnityEngine;

/// <summary>
/// The camera of a scroll list: drags move it along the list's axis (scale gives the axis and the
/// speed), it keeps its momentum once released, stays within the list's first and last entries unless
/// the list ignores the constraint (a wheel), and springs to the entry in the centre when CenterOnChild
/// is set.
/// </summary>
public class UIDraggableScrollCamera : MonoBehaviour
{
	public const float SPRING_STRENGTH = 13f;

	public Vector2 scale = Vector2.one;
	public float momentumDamping = 9f;

	private UIScrollList mScrollList;
	private bool mIsPressed;

	public bool CenterOnChild { get; set; }
	public bool FreezeDrag { get; set; }
	public Vector3 currentMomentum { get; private set; }

	public UIScrollList SetScrollRef
	{
		set { mScrollList = value; }
	}

	/// <summary>
	/// A press on the list stops the camera; the release lets it glide on, or springs it to the centred
	/// entry.
	/// </summary>
	public void Press(bool aIsPressed)
	{
		mIsPressed = aIsPressed;
		if (aIsPressed)
		{
			currentMomentum = Vector3.zero;
			SpringPosition lSpring = GetComponent<SpringPosition>();
			if (lSpring != null)
			{
				lSpring.enabled = false;
			}
		}
		else if (CenterOnChild)
		{
			currentMomentum = Vector3.zero;
			SpringToCentre();
		}
	}

	/// <summary>
	/// Moves the camera against a drag of aDelta screen units along the list's axis.
	/// </summary>
	public void Drag(Vector2 aDelta)
	{
		if (FreezeDrag)
		{
			return;
		}
		Vector3 lOffset = new Vector3(-aDelta.x * scale.x, -aDelta.y * scale.y, 0f);
		transform.localPosition += lOffset;
		currentMomentum = Time.unscaledDeltaTime > 0f ? lOffset / Time.unscaledDeltaTime : Vector3.zero;
	}

	private void LateUpdate()
	{
		if (mIsPressed || currentMomentum.sqrMagnitude < 0.0001f)
		{
			return;
		}
		transform.localPosition += currentMomentum * Time.unscaledDeltaTime;
		currentMomentum *= Mathf.Clamp01(1f - momentumDamping * Time.unscaledDeltaTime);
		if (currentMomentum.magnitude < 0.01f)
		{
			currentMomentum = Vector3.zero;
			ConstrainToBounds(false);
		}
	}

	/// <summary>
	/// Brings the camera back between the list's first and last entries, at once or with a spring; a
	/// list that ignores the constraint (a wheel) is left where it is.
	/// </summary>
	public void ConstrainToBounds(bool aImmediate)
	{
		if (mScrollList == null || mScrollList.Children.Count == 0 || mScrollList.IgnoreConstraint)
		{
			return;
		}
		Vector3 lFirst = mScrollList.Children[0].m_Position;
		Vector3 lLast = mScrollList.Children[mScrollList.Children.Count - 1].m_Position;
		Vector3 lPosition = transform.localPosition;
		lPosition.x = scale.x != 0f ? Mathf.Clamp(lPosition.x, Mathf.Min(lFirst.x, lLast.x), Mathf.Max(lFirst.x, lLast.x)) : lPosition.x;
		lPosition.y = scale.y != 0f ? Mathf.Clamp(lPosition.y, Mathf.Min(lFirst.y, lLast.y), Mathf.Max(lFirst.y, lLast.y)) : lPosition.y;
		if (aImmediate)
		{
			transform.localPosition = lPosition;
		}
		else if (lPosition != transform.localPosition)
		{
			SpringPosition.Begin(gameObject, lPosition, SPRING_STRENGTH);
		}
	}

	private void SpringToCentre()
	{
		if (mScrollList == null || mScrollList.Children.Count == 0)
		{
			return;
		}
		UIScrollList.ChildData lCentre = mScrollList.Children[0];
		foreach (UIScrollList.ChildData lChild in mScrollList.Children)
		{
			if ((lChild.m_Position - transform.localPosition).sqrMagnitude < (lCentre.m_Position - transform.localPosition).sqrMagnitude)
			{
				lCentre = lChild;
			}
		}
		Vector3 lTarget = transform.localPosition;
		lTarget.x = scale.x != 0f ? lCentre.m_Position.x : lTarget.x;
		lTarget.y = scale.y != 0f ? lCentre.m_Position.y : lTarget.y;
		SpringPosition.Begin(gameObject, lTarget, SPRING_STRENGTH);
	}
}

/// <summary>
/// Put on a scroll list's entries: the presses and drags NGUI sends to them move the list's camera.
/// </summary>
public class UIDragScrollCamera : MonoBehaviour
{
	public UIDraggableScrollCamera draggableCamera;

	private void OnPress(bool aIsPressed)
	{
		if (draggableCamera != null)
		{
			draggableCamera.Press(aIsPressed);
		}
	}

	private void OnDrag(Vector2 aDelta)
	{
		if (draggableCamera != null)
		{
			draggableCamera.Drag(aDelta);
		}
	}
}

/// <summary>
/// The scroll axes as UIScrollListWheel names them.
/// </summary>
public static class ScrollDirection
{
	public const UIScrollList.Arrangement Horizontal = UIScrollList.Arrangement.Horizontal;
	public const UIScrollList.Arrangement Vertical = UIScrollList.Arrangement.Vertical;
}
