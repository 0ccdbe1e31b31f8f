// Stand-in for NGUI: widgets (UIWidget, UILabel, UISprite, UIButton), containers (UIWidgetContainer, UIPanel, UIRoot, UIViewport), UIScrollBar, SpringPosition, EventDelegate and the NGUITools, NGUIMath and RealTime helpers the game calls; values are kept (a label has a material of its own, as NGUI gives the font's), nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int width = 100;
	public int height = 100;
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
	public Material material = new Material();
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;

	/// <summary>UI units per screen pixel: the manual height over the screen's with FixedSize, else 1.</summary>
	public float pixelSizeAdjustment
	{
		get { return scalingStyle == Scaling.FixedSize ? (float)manualHeight / Screen.height : 1f; }
	}
}

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
}

public class EventDelegate
{
	public delegate void Callback();

	private readonly Callback m_Callback;

	public EventDelegate(Callback aCallback) { m_Callback = aCallback; }

	public static void Add(System.Collections.Generic.List<EventDelegate> aList, Callback aCallback) { aList.Add(new EventDelegate(aCallback)); }

	public static bool Remove(System.Collections.Generic.List<EventDelegate> aList, Callback aCallback) { return aList.RemoveAll(aDelegate => aDelegate.m_Callback == aCallback) > 0; }

	public static void Execute(System.Collections.Generic.List<EventDelegate> aList)
	{
		foreach (EventDelegate lDelegate in aList.ToArray()) lDelegate.m_Callback();
	}
}

/// <summary>A scroll bar: its value (0 to 1) calls onChange when it changes; its bar size and alpha are kept.</summary>
public class UIScrollBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public System.Collections.Generic.List<EventDelegate> onChange = new System.Collections.Generic.List<EventDelegate>();
	public OnDragFinished onDragFinished;
	public UIWidget foregroundWidget;
	private float m_Value;

	public float alpha { get; set; } = 1f;
	public float barSize { get; set; } = 1f;
	public float barSizeNoDelegate { get { return barSize; } set { barSize = Mathf.Clamp01(value); } }

	public float value
	{
		get { return m_Value; }
		set
		{
			float lValue = Mathf.Clamp01(value);
			if (lValue == m_Value) return;
			m_Value = lValue;
			EventDelegate.Execute(onChange);
		}
	}
}

/// <summary>Moves its object toward a target, a share of the way each frame by its strength, and calls back on arrival.</summary>
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public bool worldSpace;
	public OnFinished onFinished;

	public static SpringPosition Begin(GameObject aObject, Vector3 aPosition, float aStrength)
	{
		SpringPosition lSpring = aObject.GetComponent<SpringPosition>() ?? aObject.AddComponent<SpringPosition>();
		lSpring.target = aPosition;
		lSpring.strength = aStrength;
		lSpring.onFinished = null;
		lSpring.enabled = true;
		return lSpring;
	}

	private void Update()
	{
		Vector3 lCurrent = worldSpace ? transform.position : transform.localPosition;
		Vector3 lNext = strength <= 0f ? target : Vector3.Lerp(lCurrent, target, 1f - Mathf.Exp(-strength * RealTime.deltaTime));
		if ((lNext - target).sqrMagnitude < 0.0001f) lNext = target;
		if (worldSpace) transform.position = lNext;
		else transform.localPosition = lNext;
		if (lNext == target)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject aParent)
	{
		GameObject lChild = new GameObject("GameObject");
		lChild.layer = aParent.layer;
		lChild.transform.SetParent(aParent.transform, false);
		return lChild;
	}

	public static T FindInParents<T>(GameObject aObject) where T : Component
	{
		return aObject == null ? null : aObject.GetComponentInParent<T>();
	}

	public static T FindInParents<T>(Transform aTransform) where T : Component
	{
		return aTransform == null ? null : aTransform.gameObject.GetComponentInParent<T>();
	}
}

public static class NGUIMath
{
	/// <summary>The bounds, in aRelativeTo's space, of the widgets under it (each a rectangle of its size around its position).</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform aRelativeTo, bool aConsiderInactive)
	{
		UIWidget[] lWidgets = aRelativeTo.GetComponentsInChildren<UIWidget>(aConsiderInactive);
		if (lWidgets.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds lBounds = new Bounds(aRelativeTo.InverseTransformPoint(lWidgets[0].transform.position), Vector3.zero);
		foreach (UIWidget lWidget in lWidgets)
		{
			Vector3 lCenter = aRelativeTo.InverseTransformPoint(lWidget.transform.position);
			lBounds.Encapsulate(new Bounds(lCenter, new Vector3(lWidget.width, lWidget.height, 0f)));
		}
		return lBounds;
	}
}

public static class RealTime
{
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
