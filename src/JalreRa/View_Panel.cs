/*
 * Generic base panel view that drives showing and hiding through an Animator integer named State,
 * with 1 meaning shown and 0 meaning hidden. Children are activated when a clip reports starting
 * state 1 and deactivated when a clip reports ending state 0, unless activeAnytime keeps them on.
 * On bind, the children and the Animator state start out matching activeDefault or activeAnytime,
 * and the panel moves to its play-mode or edit-mode position.
 */
#region

using System;
using UnityEngine;

#endregion

namespace MiroLor.JalreRa
{
/**
 * Basic State UI View's Root View
 */
	public class View_Panel<TVIEWPANEL> : View<TVIEWPANEL>
		where TVIEWPANEL : View_Panel<TVIEWPANEL>
	{
		#region Inspector Variables

		public bool activeAnytime;
		public bool activeDefault;
		public bool activeCurrent;

		public GameObject widgetLock;

		public Vector3 editPosition = Vector3.zero;
		public Vector3 playPosition = Vector3.zero;

		public Action<int> onStartAnimationClip;
		public Action<int> onEndAnimationClip;

		#endregion

		#region Private Variables

		protected Animator _animator;

		#endregion

		#region Script Utility

		public void SetAnimatorState(int state)
		{
			// Without an Animator, Show and Hide change nothing.
			if (_animator)
			{
				_animator.SetInteger("State", state);
			}
		}

		#endregion

		#region Called By System

		/**
		 * 바인딩을 해야 어딘가에서 레퍼런스 받음
		 */

		public override void OnBind()
		{
			base.OnBind();

			// Children start active if the panel is shown by default or always active. For
			// example, activeDefault false with activeAnytime true gives active children and State
			// 1.
			SetActiveChildren(activeDefault || activeAnytime);

			_animator = gameObject.GetComponent<Animator>();

			if (_animator)
			{
				SetAnimatorState(activeDefault || activeAnytime ? 1 : 0);
			}
			if (Application.isPlaying)
			{
				transform.localPosition = playPosition;
			}
			else
			{
				transform.localPosition = editPosition;
			}
		}

		/**
		 * 바인딩 해제
		 */

		public override void OnFree()
		{
			base.OnFree();
		}

		protected void SetDelegate(UISlider slider, string name)
		{
			if (slider)
			{
				slider.onChange.Clear();
				slider.onChange.Add(new EventDelegate(this, name));
			}
		}

		protected void SetDelegate(UIButton button, string name)
		{
			if (button)
			{
				button.onClick.Clear();
				button.onClick.Add(new EventDelegate(this, name));
			}
		}

		#endregion

		#region Virtual functions

		public virtual void Hide()
		{
			SetAnimatorState(0);
		}

		public virtual void Show()
		{
			SetAnimatorState(1);
		}

		private void OnStartAnimationClip(int state)
		{
			// With activeAnytime set, children stay in whatever state binding gave them, and only
			// the callback is forwarded.
			if (!activeAnytime &&
			    state == 1)
			{
				SetActiveChildren(true);
			}

			if (onStartAnimationClip != null)
			{
				onStartAnimationClip(state);
			}
		}

		private void OnEndAnimationClip(int state)
		{
			if (!activeAnytime &&
			    state == 0)
			{
				SetActiveChildren(false);
			}
			if (onEndAnimationClip != null)
			{
				onEndAnimationClip(state);
			}
		}

		protected virtual void SetActiveChildren(bool state)
		{
			// activeCurrent records the last state passed in.
			activeCurrent = state;

			NGUITools.SetActiveChildren(gameObject, state);
		}

		#endregion
	}
}
