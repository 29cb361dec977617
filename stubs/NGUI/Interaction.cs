// Stand-in for the NGUI toolkit's event sources and containers: camera events, buttons, toggles, inputs, lists, sliders, scroll views, grids.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static List<UICamera> list = new List<UICamera>();

	public static GameObject genericEventHandler;
	public static GameObject fallThrough;
	public static RaycastHit lastHit;

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	public static UICamera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera uic in list)
		{
			Camera cam = uic.GetComponent<Camera>();
			if (cam != null && (cam.cullingMask & mask) != 0) return uic;
		}
		return null;
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Disabled = 3 }

	public GameObject tweenTarget;
	public Color disabledColor = Color.grey;
	protected State mState = State.Normal;
	Color mDefaultColor = Color.white;
	protected bool mInitDone = false;

	protected UIWidget targetWidget { get { GameObject go = tweenTarget != null ? tweenTarget : gameObject; return go.GetComponent<UIWidget>(); } }

	protected void OnInit()
	{
		mInitDone = true;
		UIWidget w = targetWidget;
		if (w != null) mDefaultColor = w.color;
	}

	public Color defaultColor
	{
		get { if (!mInitDone) OnInit(); return mDefaultColor; }
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			if (mState == State.Normal) ApplyColor();
		}
	}

	public State state { get { return mState; } }

	protected void SetState(State s)
	{
		if (!mInitDone) OnInit();
		mState = s;
		ApplyColor();
	}

	void ApplyColor()
	{
		UIWidget w = targetWidget;
		if (w != null) w.color = mState == State.Disabled ? disabledColor : mDefaultColor;
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			SetState(value ? State.Normal : State.Disabled);
			if (value) ShowNormalSprite();
		}
	}

	string mNormalSprite;

	// The sprite the button shows while enabled (its sprite's name at first); set while disabled, it shows once enabled again.
	public string normalSprite
	{
		get { UISprite sprite = targetWidget as UISprite; return mNormalSprite ?? (sprite != null ? sprite.spriteName : null); }
		set
		{
			mNormalSprite = value;
			if (mState != State.Disabled) ShowNormalSprite();
		}
	}

	void ShowNormalSprite()
	{
		UISprite sprite = targetWidget as UISprite;
		if (sprite != null && mNormalSprite != null) sprite.spriteName = mNormalSprite;
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// Calls functionName on the target (this object when unset), passing this object.
	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIButtonOffset : MonoBehaviour
{
}

public class UIPlaySound : MonoBehaviour
{
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();
	public List<EventDelegate> onDragOut = new List<EventDelegate>();
	// Filled by the code; nothing presses or drags (no touch input), so they do not run.
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public bool startsActive = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { if (!mStarted) startsActive = value; else Set(value); }
	}

	// As in the toolkit, the starting state is applied at Start and reported through onChange.
	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick() { if (enabled) value = !value; }

	void Set(bool state)
	{
		if (mIsActive == state) return;
		mIsActive = state;
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public string defaultText = "";
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			Fire(onChange);
		}
	}

	public bool isSelected;

	public void RemoveFocus() { isSelected = false; }

	// What a tap on the input (or leaving it) sends: it takes or drops the typing focus.
	void OnSelect(bool isSelected) { this.isSelected = isSelected; }

	// What the Enter key does: runs onSubmit with this input as current.
	public void Submit() { Fire(onSubmit); }

	void Fire(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}
}

public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public UnityEngine.Object ambigiousFont;
	string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) value = items[0];
	}

	public void AddItem(string text) { items.Add(text); }

	// No list is shown, so there is nothing to close.
	public void Close() { }
}

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			float after = this.value;
			if (before == after) return;
			UIBasicSprite fg = foregroundWidget as UIBasicSprite;
			if (fg != null && fg.type == UIBasicSprite.Type.Filled) fg.fillAmount = after;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;
	public float scrollWheelFactor = 0.25f;
	Vector3 mMoved = Vector3.zero;

	// Moves the content, and the panel's clip region with it, so the view shows another part of the content.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		mMoved += relative;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	// Back to where the content started.
	public void ResetPosition()
	{
		if (mMoved != Vector3.zero) MoveRelative(-mMoved);
	}

	// Panels here clip nothing and have no clip region (nothing sets one), so there is no view to keep the
	// content within, no scroll bar to update, and a wheel step of one view length moves nothing.
	public bool RestrictWithinBounds(bool instant) { return false; }
	public void UpdatePosition() { }
	public void Scroll(float delta) { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public OnReposition onReposition;

	// Asks for a reposition in this frame's Update.
	public bool repositionNow { set { if (value) enabled = true; } }

	void Start()
	{
		Reposition();
		enabled = false;
	}

	void Update()
	{
		Reposition();
		enabled = false;
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index < list.Count ? list[index] : null;
	}

	public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		Reposition();
	}

	public bool RemoveChild(Transform t)
	{
		if (!GetChildList().Contains(t)) return false;
		t.parent = null;
		Reposition();
		return true;
	}

	// Lays the children out in rows (or columns) of maxPerLine cells, from the pivot corner, then calls onReposition.
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			float depth = t.localPosition.z;
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot != UIWidget.Pivot.TopLeft)
		{
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			float fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
			float fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
			foreach (Transform t in list)
				t.localPosition -= new Vector3(fx, fy, 0f);
		}
		if (onReposition != null) onReposition();
	}
}

public class UITextList : MonoBehaviour
{
	public UIProgressBar scrollBar;
	List<string> mParagraphs = new List<string>();

	// Shows the paragraphs, one per line, in the label on the same object.
	public void Add(string text)
	{
		mParagraphs.Add(text);
		Show();
	}

	public void Clear()
	{
		mParagraphs.Clear();
		Show();
	}

	void Show()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null) label.text = string.Join("\n", mParagraphs);
	}
}
