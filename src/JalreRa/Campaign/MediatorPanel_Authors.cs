/*
 * Mediator for the authors panel. It shows the view only while Campaign_Authors is the active
 * layout, and clicking the lock widget returns to the main layout. Once the view's show clip
 * starts, Update plays a timed loop: fade in, scroll from top to bottom, fade out, then start
 * again. The loop continues until the view's end clip reports state 0. The subscriptions made in
 * OnBind are removed in OnFree.
 */
namespace MiroLor.JalreRa.Campaign
{
    public class MediatorPanel_Authors : Mediator_Panel<ViewPanel_Authors>
    {
        /// <summary>
        /// authorsPlaying gates Update, and authorsTimer is the time elapsed in the current loop.
        /// Both are reset together by the clip handlers.
        /// </summary>
        protected bool authorsPlaying = false;
        protected float authorsTimer = 0.0f;

        protected override void OnBind()
        {
            base.OnBind();

            Common.SwitchLayout.onSwitchLayout += OnSwitchLayout;

            view.onStartAnimationClip += OnStartShow;
            view.onEndAnimationClip += OnEndShow;

            if (view.widgetLock)
            {
                UIEventListener.Get(view.widgetLock).onClick += OnClickLock;
            }
        }

        protected override void OnFree()
        {
            base.OnFree();

            Common.SwitchLayout.onSwitchLayout -= OnSwitchLayout;

            view.onStartAnimationClip -= OnStartShow;
            view.onEndAnimationClip -= OnEndShow;

            if (view.widgetLock)
            {
                UIEventListener.Get(view.widgetLock).onClick -= OnClickLock;
            }
        }

        private void OnClickLock(UnityEngine.GameObject go)
        {
            Common.SwitchLayout.ShowMain();
        }

        private void OnStartShow(int state)
        {
            // Only state 1 of the start clip begins playback, from a transparent panel scrolled to
            // the top.
            switch (state)
            {
                case 1:
                    {
                        authorsPlaying = true;
                        authorsTimer = 0.0f;
                        view.panelScrollView.panel.alpha = 0.0f;
                        view.panelScrollView.SetDragAmount(0.0f, 0.0f, false);
                        break;
                    }
            }
        }

        private void OnEndShow(int state)
        {
            // Only state 0 of the end clip stops playback and returns the panel to its starting
            // state.
            switch (state)
            {
                case 0:
                    {
                        authorsPlaying = false;
                        authorsTimer = 0.0f;
                        view.panelScrollView.panel.alpha = 0.0f;
                        view.panelScrollView.SetDragAmount(0.0f, 0.0f, false);
                        break;
                    }
            }
        }

        private void Update()
        {
            if (!authorsPlaying)
            {
                return;
            }

            // Take a show time of 1, a play time of 10 and a hide time of 1. At t=0.5 the alpha is
            // 0.5, at t=6 the scroll is at 0.5, at t=11.5 the alpha is 0.5, and from t=12 the loop
            // restarts. A phase with zero length never matches its strict less-than test, so its
            // division is never reached.
            authorsTimer += UnityEngine.Time.deltaTime;
            if (authorsTimer < view.authorsShowTime)
            {
                float showAlpha = UnityEngine.Mathf.Clamp(authorsTimer / view.authorsShowTime, 0.0f, 1.0f);

                view.panelScrollView.panel.alpha = showAlpha;
                view.panelScrollView.SetDragAmount(0.0f, 0.0f, false);
            }
            else if (authorsTimer < view.authorsShowTime + view.authorsPlayTime)
            {
                float scrollAmount = UnityEngine.Mathf.Clamp((authorsTimer - view.authorsShowTime) / view.authorsPlayTime, 0.0f, 1.0f);

                view.panelScrollView.panel.alpha = 1.0f;
                view.panelScrollView.SetDragAmount(0.0f, scrollAmount, false);
            }
            else if (authorsTimer < view.authorsShowTime + view.authorsPlayTime + view.authorsHideTime)
            {
                float hideAlpha = UnityEngine.Mathf.Clamp((view.authorsShowTime + view.authorsPlayTime + view.authorsHideTime - authorsTimer) / view.authorsHideTime, 0.0f, 1.0f);

                view.panelScrollView.panel.alpha = hideAlpha;
            }
            else
            {
                // Resetting the timer while authorsPlaying stays true makes the sequence repeat
                // from the fade in.
                view.panelScrollView.panel.alpha = 0.0f;
                authorsTimer = 0.0f;
                view.panelScrollView.SetDragAmount(0.0f, 0.0f, false);
            }
        }

        private void OnSwitchLayout(Layout_Name layout)
        {
            // Any layout other than Campaign_Authors hides this panel.
            switch (layout)
            {
                case Layout_Name.Campaign_Authors:
                    {
                        view.Show();
                        break;
                    }
                default:
                    {
                        view.Hide();
                        break;
                    }
            }
         }
    }
}
