/*
 * Holds the navigator panel's music clips and menu buttons. After the base binding, OnBind
 * replaces the serialized audioSourceMusic with the AudioSource on the same GameObject, which is
 * null if there is none.
 */
namespace MiroLor.JalreRa.Gameplay
{
	using UnityEngine;

	public class ViewPanel_Navigator : View_Panel<ViewPanel_Navigator>
	{
		public AudioSource audioSourceMusic;

		public AudioClip musicMap1;
		public AudioClip musicMap2;
		public AudioClip musicMap3;
		public AudioClip musicVictory;
		public AudioClip musicDefeat;

		public UIButton buttonCampaign;
		public UIButton buttonManual;
		public UIButton buttonOptions;
		public UIButton buttonRestart;
		public UIButton buttonPlay;

		//-----------------------------------------------------------------

		public override void OnBind()
		{
			base.OnBind();

			audioSourceMusic = GetComponent< AudioSource >();
		}
	}
}
