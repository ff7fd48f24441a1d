// Stand-in for NGUI's UIToggle (NGUI toolkit, not available here). A click is NGUI's OnClick
// message: gameObject.SendMessage("OnClick") flips value. A changed value runs onChange with
// UIToggle.current set. Toggles of one non-zero group are a radio group: switching one on
// switches the other active ones off, and a click on the one that is on leaves it on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static public UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UITweener tween;

	public int group = 0;

	[SerializeField] protected bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			if (value && group != 0)
				foreach (UIToggle other in FindObjectsOfType<UIToggle>())
					if (other != this && other.group == group) other.value = false;
			mIsActive = value;

			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	void OnClick ()
	{
		if (enabled && !(value && group != 0)) value = !value;
	}
}
