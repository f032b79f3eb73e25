// Stand-in for the NGUI user-interface library (global namespace, as NGUI has it): widgets keep
// their text, colours and sizes (the console host's `show` prints the labels), buttons run their
// delegates on a click, grids lay out their children, and the tweeners run over game time.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate : ICopiedWithPrefab
{
	public delegate void Callback();

	MonoBehaviour target;
	string methodName;
	Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	/// <summary>Calls the named method of the target, as the inspector wires a button.</summary>
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	/// <summary>
	/// The target form reaches the method through SendMessage here, which goes to the whole game
	/// object, while NGUI's EventDelegate calls the method on the target component only.
	/// </summary>
	public void Execute()
	{
		if (callback != null) callback();
		else if (target) target.SendMessage(methodName);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}

	object ICopiedWithPrefab.CopyFor(Dictionary<UnityEngine.Object, UnityEngine.Object> map)
	{
		return callback != null ? this : new EventDelegate((MonoBehaviour)Engine.CopyValue(target, map), methodName);
	}
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 20;
}

public class UIBasicSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
	public string spriteName = string.Empty;
	public UIAtlas atlas;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UIAtlas : MonoBehaviour
{
	public UIAtlas replacement;
}

public class UIButton : MonoBehaviour
{
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.grey;
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>Switches the collider too, so a disabled button takes no touches.</summary>
	public bool isEnabled
	{
		get
		{
			Collider c = GetComponent<Collider>();
			return enabled && c != null && c.enabled;
		}
		// The colour switches at once to defaultColor or disabledColor here, while NGUI's button
		// tweens it over duration.
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) widget.color = value ? defaultColor : disabledColor;
		}
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go)
	{
		return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
	}

	void OnClick()
	{
		if (onClick != null) onClick(gameObject);
	}
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public Arrangement arrangement = Arrangement.Vertical;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>Lays the active children out in order, one cell apart.</summary>
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * i, 0, child.localPosition.z)
				: new Vector3(0, -cellHeight * i, child.localPosition.z);
			i++;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	/// <summary>
	/// This is empty here, and RestrictWithinBounds below always gives false and moves nothing,
	/// while NGUI's scroll view recomputes its bounds and pulls the content back within them.
	/// </summary>
	public void InvalidateBounds() { }
	public void ResetPosition() { transform.localPosition = Vector3.zero; }
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical) { return false; }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIProgressBar : MonoBehaviour
{
	float current = 1f;

	public float value
	{
		get { return current; }
		set { current = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar { }

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
	public GameObject container;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
	public bool runOnlyOnce = true;

	/// <summary>
	/// Places the object on the given side of its container (the screen when there is none),
	/// offset by a fraction of the container's size.
	/// </summary>
	void Update()
	{
		UIWidget widget = container ? container.GetComponent<UIWidget>() : null;
		Vector3 centre = container ? container.transform.position : Vector3.zero;
		float w = widget ? widget.width : container ? 0 : Screen.width;
		float h = widget ? widget.height : container ? 0 : Screen.height;
		float x = side == Side.Left || side == Side.TopLeft || side == Side.BottomLeft ? -0.5f
			: side == Side.Right || side == Side.TopRight || side == Side.BottomRight ? 0.5f : 0f;
		float y = side == Side.Top || side == Side.TopLeft || side == Side.TopRight ? 0.5f
			: side == Side.Bottom || side == Side.BottomLeft || side == Side.BottomRight ? -0.5f : 0f;
		Vector3 size = container ? new Vector3(w, h, 0) : new Vector3(Screen.width, Screen.height, 0);
		transform.position = new Vector3(centre.x + (x + relativeOffset.x) * size.x, centre.y + (y + relativeOffset.y) * size.y, transform.position.z);
		if (runOnlyOnce) enabled = false;
	}
}

/// <summary>
/// Each tween here makes a single pass in the direction last played, with no delay and no loop or
/// ping-pong style, which NGUI's tweener offers.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float factor;
	int direction = 1;

	public float tweenFactor { get { return factor; } }

	public void ResetToBeginning()
	{
		factor = direction > 0 ? 0f : 1f;
		Sample();
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		direction = forward ? 1 : -1;
		enabled = true;
	}

	void Update()
	{
		factor = Mathf.Clamp01(factor + (duration > 0f ? Time.deltaTime / duration : 1f) * direction);
		Sample();
		if ((direction > 0 && factor >= 1f) || (direction < 0 && factor <= 0f))
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	void Sample() { Apply(animationCurve.Evaluate(factor)); }

	protected abstract void Apply(float t);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void Apply(float t) { transform.localPosition = from + (to - from) * t; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Apply(float t) { transform.localScale = from + (to - from) * t; }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;

	protected override void Apply(float t)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.alpha = from + (to - from) * t;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;

	protected override void Apply(float t)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = Color.Lerp(from, to, t);
	}
}

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, at its origin.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.transform.localEulerAngles = Vector3.zero;
		go.layer = parent.layer;
		return go;
	}
}
