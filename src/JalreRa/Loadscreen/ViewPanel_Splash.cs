/*
 * Runs the splash layout view. It sets the version label text if the label exists, caches its
 * Animator on bind, and raises onHide once the main panel's hide finishes; the mediator uses that
 * event to load the next scene.
 */
namespace MiroLor.JalreRa.Loadscreen
{
	using System;
	using UnityEngine;

	public class ViewPanel_Splash : View_Layout< ViewPanel_Splash >
	{
		public UILabel labelVersion;

		public Action onHide;

		/// <summary>
		/// This field is not serialized; OnBind fills it from the same GameObject, so it is null
		/// before binding.
		/// </summary>
		[NonSerialized]
		public Animator animator;

		//-----------------------------------------------------------------

		public string version
		{
			set
			{
				if( labelVersion != null )
					labelVersion.text = value;
			}
		}

		//-----------------------------------------------------------------

		public override void OnBind()
		{
			base.OnBind();

			animator = GetComponent< Animator >();
		}

		//-----------------------------------------------------------------

		public void AfterShow_PanelMain()
		{
		}

		//------------

		public void AfterHide_PanelMain()
		{
			if( onHide != null )
				onHide();
		}
	}
}
