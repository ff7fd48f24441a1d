// Stand-in for NGUI's UIToggle (NGUI toolkit, not available here). A click is NGUI's OnClick
// message: gameObject.SendMessage("OnClick") flips value. A changed value runs onChange with
// UIToggle.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static public UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public UITweener tween;

	[SerializeField] protected bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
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
		if (enabled) value = !value;
	}
}
