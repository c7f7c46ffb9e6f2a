// Stand-in for NGUI's controls (UIButton, UIImageButton, UIButtonMessage, UIToggle, UISlider,
// UIInput, UIPopupList). A click arrives as the "OnClick" message (SendMessage from whoever
// delivers the touch); a disabled button ignores it. Values keep their state and fire their
// EventDelegate lists as NGUI does.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	/// <summary>The object whose widget shows the button's state colour (this one if unset).</summary>
	public GameObject tweenTarget;
	public Color disabledColor = Color.grey;
	[SerializeField] bool mEnabled = true;
	Color mDefaultColor;
	bool colorRead;

	/// <summary>The colour of the enabled button; by default the target widget's colour.</summary>
	public Color defaultColor
	{
		get { ReadColor(); return mDefaultColor; }
		set { colorRead = true; mDefaultColor = value; }
	}

	/// <summary>Whether clicks reach the button: it and its collider (if any) are enabled.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = collider;
			return c != null ? c.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider c = collider;
			if (c != null) c.enabled = value;
			ApplyColor();
		}
	}

	UIWidget TargetWidget { get { return (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>(); } }

	void ReadColor()
	{
		if (colorRead) return;
		colorRead = true;
		UIWidget w = TargetWidget;
		mDefaultColor = w != null ? w.color : Color.white;
	}

	void Awake() { ReadColor(); }

	void OnEnable() { ApplyColor(); }

	void ApplyColor()
	{
		ReadColor();
		UIWidget w = TargetWidget;
		if (w != null) w.color = isEnabled ? mDefaultColor : disabledColor;
	}

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton previous = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = previous; }
	}
}

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string disabledSprite;
	[SerializeField] bool mEnabled = true;

	/// <summary>As UIButton.isEnabled; the target shows the normal or the disabled sprite.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = collider;
			return c != null ? c.enabled : mEnabled;
		}
		set
		{
			mEnabled = value;
			Collider c = collider;
			if (c != null) c.enabled = value;
			string s = value ? normalSprite : disabledSprite;
			if (target != null && !string.IsNullOrEmpty(s)) target.spriteName = s;
		}
	}
}

/// <summary>On a click, sends functionName (with this object) to target, or to this object.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>A check box; toggles of the same non-zero group are exclusive, as radio buttons.</summary>
public class UIToggle : MonoBehaviour
{
	public int group;
	[SerializeField] bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (value && group != 0)
				foreach (UIToggle t in FindObjectsOfType<UIToggle>())
					if (t != this && t.group == group) t.mChecked = false;
			mChecked = value;
		}
	}

	void OnClick()
	{
		if (enabled) isChecked = group != 0 || !mChecked;
	}
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	/// <summary>0 to 1.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}

	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}
}

public class UIInput : MonoBehaviour
{
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			// the typed text shows on the input's label (here: the label on the same object)
			UILabel label = GetComponent<UILabel>();
			if (label != null) label.text = mValue;
		}
	}

	public string text
	{
		get { return value; }
		set { this.value = value; }
	}

	/// <summary>Submits the typed text, as the return key does: runs onSubmit.</summary>
	public void Submit() { EventDelegate.Execute(onSubmit); }
}

public class UIPopupList : MonoBehaviour
{
	/// <summary>The list whose onChange is running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	/// <summary>The chosen item; a change runs onChange.</summary>
	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList previous = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = previous; }
		}
	}
}
