/*
 * Generic layout view that shows and hides a main panel and a help panel, each with an optional
 * tween. On bind it finds each panel's UITweener, hooks its finish callback and resets it, then
 * moves the layout to its play-mode or edit-mode position. Showing activates the panel, plays the
 * tween forward and signals BeforeShow. Hiding plays the tween in reverse, or deactivates at once
 * when there is no tween, and signals BeforeHide. The finish callbacks then signal AfterShow, or
 * deactivate the panel and signal AfterHide, so only tweened panels get the After events.
 */
#region

using UnityEngine;

#endregion

namespace MiroLor.JalreRa
{
/**
 * Basically switching requirement Panel_Main & Panel_Help
 */
	public class View_Layout<TVIEWLAYOUT> : View<TVIEWLAYOUT> where TVIEWLAYOUT : View_Layout<TVIEWLAYOUT>
	{
		public bool isActivePanelMain
		{
			// Precondition: panelMain must be assigned before this is read.
			get { return panelMain.isActiveAndEnabled; }
		}

		public bool isActivePanelHelp
		{
			get { return panelHelp.isActiveAndEnabled; }
		}

		#region Inspector Variables 

		public UIPanel panelMain;
		public UIPanel panelHelp;

		public Vector3 editPosition = Vector3.zero;
		public Vector3 playPosition = Vector3.zero;

		#endregion

		#region Exposed Signals

		public Signal<Layout_TweenState> tweenedPanelMain = new Signal<Layout_TweenState>();
		public Signal<Layout_TweenState> tweenedPanelHelp = new Signal<Layout_TweenState>();

		#endregion

		#region Private Variables

		private UITweener tweenPanelMain;
		private UITweener tweenPanelHelp;

		#endregion

		#region Called by System

		public override void OnBind()
		{
			base.OnBind();

			if (panelMain)
			{
				tweenPanelMain = panelMain.GetComponent<UITweener>();
			}
			if (panelHelp)
			{
				tweenPanelHelp = panelHelp.GetComponent<UITweener>();
			}

			if (tweenPanelMain)
			{
				tweenPanelMain.SetOnFinished(new EventDelegate(this, "OnFinishedTweenPanelMain"));
				// Resetting puts the tween at its start state, so the first PlayForward animates
				// from the beginning.
				tweenPanelMain.ResetToBeginning();
			}

			if (tweenPanelHelp)
			{
				tweenPanelHelp.SetOnFinished(new EventDelegate(this, "OnFinishedTweenPanelHelp"));
				tweenPanelHelp.ResetToBeginning();
			}

			// Application.isPlaying separates play mode from the editor, so the layout sits at
			// playPosition in play and at editPosition while editing.
			if (Application.isPlaying)
			{
				transform.localPosition = playPosition;
			}
			else
			{
				transform.localPosition = editPosition;
			}
		}

		public override void OnFree()
		{
			base.OnFree();
		}

		#endregion

		#region Script Utility

		/// <summary>
		/// Replaces any existing handlers with one that calls the named method on this view; an
		/// unassigned control is skipped.
		/// </summary>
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

		#region API

		public virtual void ShowPanelMain()
		{
			if (!panelMain)
			{
				return;
			}
			// The panel is activated before the tween plays so the animation is visible.
			NGUITools.SetActiveSelf(panelMain.gameObject, true);

			if (tweenPanelMain)
			{
				tweenPanelMain.PlayForward();
			}

			tweenedPanelMain.Dispatch(Layout_TweenState.BeforeShow);
		}

		public virtual void HidePanelMain()
		{
			if (!panelMain)
			{
				return;
			}

			// With a tween the panel is deactivated when the reverse tween finishes.
			if (tweenPanelMain)
			{
				tweenPanelMain.PlayReverse();
			}
			else
			{
				NGUITools.SetActiveSelf(panelMain.gameObject, false);
			}

			tweenedPanelMain.Dispatch(Layout_TweenState.BeforeHide);
		}

		public virtual void ShowPanelHelp()
		{
			if (!panelHelp)
			{
				return;
			}
			NGUITools.SetActiveSelf(panelHelp.gameObject, true);

			if (tweenPanelHelp)
			{
				tweenPanelHelp.PlayForward();
			}

			tweenedPanelHelp.Dispatch(Layout_TweenState.BeforeShow);
		}

		public virtual void HidePanelHelp()
		{
			if (!panelHelp)
			{
				return;
			}

			if (tweenPanelHelp)
			{
				tweenPanelHelp.PlayReverse();
			}
			else
			{
				NGUITools.SetActiveSelf(panelHelp.gameObject, false);
			}

			tweenedPanelHelp.Dispatch(Layout_TweenState.BeforeHide);
		}

		#endregion

		#region Callbacks

		private void OnFinishedTweenPanelMain()
		{
			// UITweener.current is the tweener whose finish is being reported, so its direction
			// tells a finished show from a finished hide.
			if (UITweener.current.direction == AnimationOrTween.Direction.Forward)
			{
				tweenedPanelMain.Dispatch(Layout_TweenState.AfterShow);
			}
			else if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
			{
				NGUITools.SetActiveSelf(panelMain.gameObject, false);
				tweenedPanelMain.Dispatch(Layout_TweenState.AfterHide);
			}
		}

		private void OnFinishedTweenPanelHelp()
		{
			if (UITweener.current.direction == AnimationOrTween.Direction.Forward)
			{
				tweenedPanelHelp.Dispatch(Layout_TweenState.AfterShow);
			}
			else if (UITweener.current.direction == AnimationOrTween.Direction.Reverse)
			{
				NGUITools.SetActiveSelf(panelHelp.gameObject, false);
				tweenedPanelHelp.Dispatch(Layout_TweenState.AfterHide);
			}
		}

		#endregion
	}
}
