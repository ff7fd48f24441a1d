// Stand-in for NGUI's UIPanel (NGUI toolkit, not available here): keeps its alpha; its sorting order
// (read only here) is 0.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] protected float mAlpha = 1f;
	[SerializeField] protected int mSortingOrder = 0;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int sortingOrder
	{
		get { return mSortingOrder; }
	}
}
