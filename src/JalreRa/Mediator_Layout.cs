/*
 * Base mediator for layout views. It adds helpers that bind NGUI slider-change and button-click
 * events, by method name, to a method on this mediator. SetDelegate clears the widget's event list
 * before adding, so the widget ends up with exactly one handler. DelDelegate clears the whole
 * list, which also removes handlers that other code added.
 */
using UnityEngine;

namespace MiroLor.JalreRa
{
    public class Mediator_Layout<TVIEWLAYOUT> : Mediator<TVIEWLAYOUT> where TVIEWLAYOUT : View_Layout<TVIEWLAYOUT>
    {
        public Mediator_Layout() : base()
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
            // A missing widget is skipped, so an unassigned reference in the view does not cause
            // an error.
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

        protected void DelDelegate(UISlider slider)
        {
            if (slider)
            {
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
    }
}
