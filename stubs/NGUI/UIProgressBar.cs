// Stand-in for NGUI's UIProgressBar, UISlider and UIScrollBar (NGUI toolkit, not available here).
// Setting value (0..1) to something new runs onChange with UIProgressBar.current set, as NGUI does
// while the bar is active.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	static public UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public Transform thumb;

	public UIWidget foregroundWidget;

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;

			if (isActiveAndEnabled)
			{
				UIProgressBar before = current;
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = before; }
			}
		}
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }
