/*
 * Base mediator for panel views, with name-based helpers for NGUI sliders, buttons and toggles.
 * SetDelegate clears the widget's event list and adds one handler; AddDelegate appends to the list
 * without clearing it; DelDelegate clears the entire list. The options and profile mediators call
 * SetDelegate in OnBind and DelDelegate in OnFree. Calling SetDelegate after AddDelegate on the
 * same widget discards the handlers added earlier.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class Mediator_Panel<TVIEWPANEL> : Mediator<TVIEWPANEL> where TVIEWPANEL : View_Panel<TVIEWPANEL>
    {
        public Mediator_Panel() : base()
        {
        }

        protected override void OnBind()
        {
			base.OnBind ();
        }

        protected override void OnFree()
        {
			base.OnFree ();
        }

        protected void SetDelegate(UISlider slider, string name)
        {
            if (slider)
            {
                slider.onChange.Clear();
                // The name is resolved against this object, so it must be a method of the concrete
                // subclass, such as OnChangeSliderSound.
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

        protected void SetDelegate(UIToggle toggle, string name)
        {
            if (toggle)
            {
                toggle.onChange.Clear();
                toggle.onChange.Add(new EventDelegate(this, name));
            }
        }

        protected void AddDelegate(UISlider slider, string name)
        {
            if (slider)
            {
                // Nothing prevents duplicates. Adding the same name twice means the method runs
                // twice for each event.
                slider.onChange.Add(new EventDelegate(this, name));
            }
        }

		protected void AddDelegate(UIButton button, string name)
		{
			if (button)
			{
				button.onClick.Add(new EventDelegate(this, name));
			}
		}

        protected void AddDelegate(UIToggle toggle, string name)
        {
            if (toggle)
            {
                toggle.onChange.Add(new EventDelegate(this, name));
            }
        }

        protected void DelDelegate(UISlider slider)
        {
            if (slider)
            {
                // Clears every delegate on the widget, not only those this mediator added.
                slider.onChange.Clear();
            }
        }

		protected void DelDelegate(UIButton button)
		{
			if (button)
			{
				button.onClick.Clear();
			}
		}

        protected void DelDelegate(UIToggle toggle)
        {
            if (toggle)
            {
                toggle.onChange.Clear();
            }
        }
    }
}
