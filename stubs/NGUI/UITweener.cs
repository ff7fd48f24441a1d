// Stand-in for NGUI's UITweener (NGUI toolkit, not available here). Nothing is animated: Play,
// PlayForward, PlayReverse and Toggle finish at once, setting direction and running onFinished
// with UITweener.current set.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UITweener : MonoBehaviour
{
	static public UITweener current;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	public float delay = 0f;

	[SerializeField] protected bool mForward = true;
	[SerializeField] protected float mFactor = 0f;

	public Direction direction
	{
		get { return mForward ? Direction.Forward : Direction.Reverse; }
	}

	/// <summary>Replaces the onFinished list with this one delegate.</summary>
	public void SetOnFinished (EventDelegate del)
	{
		onFinished.Clear();
		if (del != null) onFinished.Add(del);
	}

	public void ResetToBeginning ()
	{
		mFactor = mForward ? 0f : 1f;
	}

	public void PlayForward () { Play(true); }

	public void PlayReverse () { Play(false); }

	public void Toggle () { Play(mFactor <= 0f); }

	public void Play (bool forward)
	{
		mForward = forward;
		mFactor = forward ? 1f : 0f;

		if (current != this)
		{
			UITweener before = current;
			current = this;
			try { EventDelegate.Execute(new List<EventDelegate>(onFinished)); }
			finally { current = before; }
		}
	}
}
