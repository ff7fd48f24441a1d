/*
 * Runs the tutorial overlay panel. OnTap emits one tap particle and plays the tap clip at the
 * world origin, OnMove starts the move effect, and PlayAnimatorState plays a named state on the
 * inherited _animator. Each call skips any component that is missing.
 */
namespace MiroLor.JalreRa.Gameplay
{
	using UnityEngine;

	public class ViewPanel_LevelTutorial : View_Panel<ViewPanel_LevelTutorial>
	{
		public UIPanel  panelFill;
		public UISprite cursor;
		public UISprite head;
		public UILabel  text;
		public UIButton buttonClose;

		public ParticleSystem fxTap;
		public ParticleSystem fxMove;

		//-----------------------------------------------------------------

		public AudioClip acTap;

		//-----------------------------------------------------------------

		public void PlayAnimatorState( string state )
		{
			if( _animator != null )
				_animator.Play( state );
		}

		void Update()
		{
		}

		public void OnTap()
		{
			if( fxTap != null )
				fxTap.Emit( 1 );

			if( acTap != null )
				AudioSource.PlayClipAtPoint( acTap, Vector3.zero );
		}

		public void OnMove()
		{
			if( fxMove != null )
				fxMove.Play();
		}
	}
}
