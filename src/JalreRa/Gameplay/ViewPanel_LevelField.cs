/*
 * Sets up and runs a level's battlefield panel. On bind it initialises seven game layers, fills
 * the static sprite-set lists of LevelVO_Army and LevelVO_Building with per-player unit and
 * building frames from atlasObjects, and finds the nine positional audio sources; OnFree frees the
 * same seven layers. Each frame, Update mixes those nine sources from Level's distance, pan and
 * volume factors and then calls Level.Update. LateUpdate then pulls the war-energy and war-trophy
 * particles toward the thumbs of their widgets.
 */
namespace MiroLor.JalreRa.Gameplay
{
	using System.Collections.Generic;
	using UnityEngine;
	using static Gameplay;

	public class ViewPanel_LevelField : View_Panel<ViewPanel_LevelField>
	{
		public GameObject rootInput;

		/// <summary>
		/// Unity's Range attribute only bounds the inspector slider to 1–80; values assigned from
		/// code are not clamped.
		/// </summary>
		[ RangeAttribute( 1, 80 ) ]
		public int missionNum;

		public UIAtlas atlasObjects;

		public GameObject itemBuildingPrefab;
		public GameObject itemBuildingList;

		public UIButton buttonPause;

		public Item_WalletCurrency itemWalletCurrencyStars;

		public Widget_BattleState widgetBattleState;
		public Widget_JalreRar widgetJalreRar;
		public Widget_WarEnergy widgetWarEnergy;
		public Widget_WarTrophy widgetWarTrophy;

		public   ParticleSystem          fxWarEnergy;
		public   ParticleSystem          fxWarTrophy;
		/// <summary>
		/// These scratch buffers are reused every LateUpdate. Each one grows when its system's
		/// maxParticles exceeds its length and never shrinks.
		/// </summary>
		private  ParticleSystem.Particle[] _fxWarEnergyParticles;
		private  ParticleSystem.Particle[] _fxWarTrophyParticles;

		public ParticleSystem fxUnitBloodDrops;
		public ParticleSystem fxUnitBloodPaddle;
		public ParticleSystem fxBuildingSelect;
		public ParticleSystem fxBuildingRadius;
		public ParticleSystem fxBuildingAttack;

		public GameLayer_Weather fxWeather_RainEasy;
		public GameLayer_Weather fxWeather_RainMiddle;
		public GameLayer_Weather fxWeather_RainHeavy;
		public GameLayer_Weather fxWeather_SnowfallEasy;
		public GameLayer_Weather fxWeather_SnowfallMiddle;
		public GameLayer_Weather fxWeather_SnowfallHeavy;
		public GameLayer_Weather fxWeather_WindGustEasy;
		public GameLayer_Weather fxWeather_WindGustMiddle;
		public GameLayer_Weather fxWeather_WindGustHeavy;

		/// <summary>
		/// The nine channels form a 3×3 grid: value = row × 3 + column, with rows far, middle and
		/// near and columns left, centre and right. For example, NearCenter = 2 × 3 + 1 = 7. Count
		/// (9) sizes listOfDynamicAS. OnBind builds each child path from the member name as
		/// RootSFX.SFX_&lt;name&gt;, so renaming a member changes which child object is looked up.
		/// </summary>
		public enum ChannelsSet
		{
			FarLeft   = 0,
			FarCenter = 1,
			FarRight  = 2,
			MiddleLeft   = 3,
			MiddleCenter = 4,
			MiddleRight  = 5,
			NearLeft   = 6,
			NearCenter = 7,
			NearRight  = 8,
			Count
		}

		public AudioSource[]             listOfDynamicAS = new AudioSource[ ( int )ChannelsSet.Count ];

		public GameLayer_Ground          gameLayerGround;
		public GameLayer_GroundOverlay   gameLayerGroundOverlay;
		public GameLayer_ObjectsOverlay  gameLayerDecorsOverlay;
		public GameLayer_Route           gameLayerRoute;
		public GameLayer_Objects         gameLayerObjectsG;
		public GameLayer_Objects         gameLayerObjects0;
		public GameLayer_Objects         gameLayerObjects1;
		public GameLayer_Objects         gameLayerObjects2;


		/// <summary>
		/// These are the targets of the particle pull. LateUpdate copies them from the widget
		/// thumbs and keeps the last value while a widget is null, so the first value is the zero
		/// vector.
		/// </summary>
		private Vector3 _fxWarEnergyAttractor = Vector3.zero;
		private Vector3 _fxWarTrophyAttractor = Vector3.zero;

		//-----------------------------------------------------------------------------

		public override void OnBind()
		{
			base.OnBind();

			gameLayerGround       .Init();
			gameLayerGroundOverlay.Init();
			gameLayerDecorsOverlay.Init();
			gameLayerRoute.       Init();
			gameLayerObjects0.    Init();			
			gameLayerObjects1.    Init();
			gameLayerObjects2.    Init();
			//-----------------------

			LevelVO_Army.spritesetUsual       = new List< SFSpriteset >();
			LevelVO_Army.spritesetHeavy       = new List< SFSpriteset >();
			LevelVO_Army.spritesetLight       = new List< SFSpriteset >();
			LevelVO_Army.spritesetUsualLeader = new List< SFSpriteset >();
			LevelVO_Army.spritesetHeavyLeader = new List< SFSpriteset >();
			LevelVO_Army.spritesetLightLeader = new List< SFSpriteset >();

			string spriteNameFull;
			string spriteNameInfix;

			// The six army lists above are replaced with new empty lists on every bind, so
			// rebinding rebuilds them instead of appending. Each pass of this loop adds one set to
			// each list, which keeps index i equal to player slot i.
			for( int i = 0; i < LevelVO_Player.maxPlayers; i++ )
			{
				// Slot 0 takes the unit sprites of colour name 1, so slots 0 and 1 load the same
				// unit frames. The building loop below uses colour name i for every slot.
				if( i == 0 )
					spriteNameInfix = LevelVO_Player.ColorNames[ 1 ];
				else
					spriteNameInfix = LevelVO_Player.ColorNames[ i ];

				LevelVO_Army.spritesetUsual.Add( new SFSpriteset( "Unit_" + spriteNameInfix + "_Usual" ));
				LevelVO_Army.spritesetHeavy.Add( new SFSpriteset( "Unit_" + spriteNameInfix + "_Heavy" ));
				LevelVO_Army.spritesetLight.Add( new SFSpriteset( "Unit_" + spriteNameInfix + "_Light" ));

				// Each set gets 128 entries, but j / 2 * 2 rounds j down to an even number. Only
				// even frames 000–126 are looked up, and each is stored twice: j = 4 and j = 5
				// both load "<set name>_004".
				for( int j = 0; j < 128; j++ )
				{
					spriteNameFull = string.Format( "{0}_{1:000}", LevelVO_Army.spritesetUsual[ i ].name, j / 2 * 2 );
					LevelVO_Army.spritesetUsual[ i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
					spriteNameFull = string.Format( "{0}_{1:000}", LevelVO_Army.spritesetHeavy[ i ].name, j / 2 * 2 );
					LevelVO_Army.spritesetHeavy[ i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
					spriteNameFull = string.Format( "{0}_{1:000}", LevelVO_Army.spritesetLight[ i ].name, j / 2 * 2 );
					LevelVO_Army.spritesetLight[ i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
				}

				LevelVO_Army.spritesetUsualLeader.Add( new SFSpriteset( "Unit_" + spriteNameInfix + "_UsualLeader" ));
				LevelVO_Army.spritesetHeavyLeader.Add( new SFSpriteset( "Unit_" + spriteNameInfix + "_HeavyLeader" ));
				LevelVO_Army.spritesetLightLeader.Add( new SFSpriteset( "Unit_" + spriteNameInfix + "_LightLeader" ));

				// Leader sets use the same 128-entry, even-frame scheme as the plain sets.
				for( int j = 0; j < 128; j++ )
				{
					spriteNameFull = string.Format( "{0}_{1:000}", LevelVO_Army.spritesetUsualLeader[ i ].name, j / 2 * 2 );
					LevelVO_Army.spritesetUsualLeader[ i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
					spriteNameFull = string.Format( "{0}_{1:000}", LevelVO_Army.spritesetHeavyLeader[ i ].name, j / 2 * 2 );
					LevelVO_Army.spritesetHeavyLeader[ i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
					spriteNameFull = string.Format( "{0}_{1:000}", LevelVO_Army.spritesetLightLeader[ i ].name, j / 2 * 2 );
					LevelVO_Army.spritesetLightLeader[ i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
				}
			}

			//-----------------------

			LevelVO_Building.spritesetCannon  = new List< SFSpriteset >();
			LevelVO_Building.spritesetForge   = new List< SFSpriteset >();
			LevelVO_Building.spritesetFort    = new List< SFSpriteset >();
			LevelVO_Building.spritesetOutpost = new List< SFSpriteset >();
			LevelVO_Building.spritesetStable  = new List< SFSpriteset >();
			LevelVO_Building.spritesetTown    = new List< SFSpriteset >();

			for( int i = 0; i < LevelVO_Player.maxPlayers; i++ )
			{
				spriteNameInfix = LevelVO_Player.ColorNames[ i ];

				// List names and atlas names differ: Outpost loads UsualBunker, Cannon
				// UsualTurret, Fort UsualCastle, Stable LightCasarm, Town UsualCasarm and Forge
				// HeavyCasarm.
				LevelVO_Building.spritesetOutpost.Add( new SFSpriteset( "Building_" + spriteNameInfix + "_UsualBunker" ));
				LevelVO_Building.spritesetCannon .Add( new SFSpriteset( "Building_" + spriteNameInfix + "_UsualTurret" ));
				LevelVO_Building.spritesetFort   .Add( new SFSpriteset( "Building_" + spriteNameInfix + "_UsualCastle" ));
				LevelVO_Building.spritesetStable .Add( new SFSpriteset( "Building_" + spriteNameInfix + "_LightCasarm" ));
				LevelVO_Building.spritesetTown   .Add( new SFSpriteset( "Building_" + spriteNameInfix + "_UsualCasarm" ));
				LevelVO_Building.spritesetForge  .Add( new SFSpriteset( "Building_" + spriteNameInfix + "_HeavyCasarm" ));

				// Each building set gets five frames with two-digit suffixes 00–04; for example, j
				// = 3 loads "<set name>_03".
				for( int j = 0; j < 5; j++ )
				{
					spriteNameFull = string.Format( "{0}_{1:00}", LevelVO_Building.spritesetCannon[  i ].name, j );
					LevelVO_Building.spritesetCannon[  i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
					spriteNameFull = string.Format( "{0}_{1:00}", LevelVO_Building.spritesetForge[   i ].name, j );
					LevelVO_Building.spritesetForge[   i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
					spriteNameFull = string.Format( "{0}_{1:00}", LevelVO_Building.spritesetFort[    i ].name, j );
					LevelVO_Building.spritesetFort[    i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
					spriteNameFull = string.Format( "{0}_{1:00}", LevelVO_Building.spritesetOutpost[ i ].name, j );
					LevelVO_Building.spritesetOutpost[ i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
					spriteNameFull = string.Format( "{0}_{1:00}", LevelVO_Building.spritesetStable[  i ].name, j );
					LevelVO_Building.spritesetStable[  i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
					spriteNameFull = string.Format( "{0}_{1:00}", LevelVO_Building.spritesetTown[    i ].name, j );
					LevelVO_Building.spritesetTown[    i ].sprites.Add( atlasObjects.GetSprite( spriteNameFull ));
				}
			}

			//-----------------------

			for( ChannelsSet i = ChannelsSet.FarLeft; i < ChannelsSet.Count; i ++ )
				listOfDynamicAS[ ( int )i ] = ShadowTools.GetChildByPath( gameObject, "RootSFX.SFX_" + i ).GetComponent< AudioSource >();
		}

		public override void OnFree()
		{
			base.OnFree();

			gameLayerGround       .Free();
			gameLayerGroundOverlay.Free();
			gameLayerDecorsOverlay.Free();
			gameLayerRoute.       Free();
			gameLayerObjects0.    Free();
			gameLayerObjects1.    Free();
			gameLayerObjects2.    Free();
		}

		//-----------------------------------------------------------------
		// View_Panel transition animations
		//-----------------------------------------------------------------

		public virtual void Blur()
		{
			SetAnimatorState( 2 );
		}

		/// <summary>
		/// Starts a silent channel once with the given delay in samples at 44.1 kHz, then only
		/// adjusts its volume each frame; a null slot is skipped.
		/// </summary>
		private void UpdateChannel( AudioSource channel, float volume, ulong delay )
		{
			if( channel != null )
			{
				if( channel.isPlaying == false )
				{
					// PlayDelayed takes seconds, so 500 samples start about 0.0113 s late and 1000
					// samples about 0.0227 s late. This call runs only while the source is not
					// playing, so a clip that stops is restarted with the same delay on the next
					// frame.
					channel.PlayDelayed( delay / 44100f );
				}
				channel.volume = volume;	
			}
		}

		//-----------------------------------------------------------------

		private void UpdateSFX()
		{
			// Row weights are triangles that peak at 1 when distanceFactor is 270 (far), 40
			// (middle) or -230 (near) and fall to 0 at 200 away. Example: distanceFactor 155 gives
			// far = 1 - 115/200 = 0.425, middle = 0.425, and near = 1 - 385/200, clamped to 0.
			float farWeight = Mathf.Clamp( 1.0f - Mathf.Abs( Level.distanceFactor - 270 ) / 200, 0f, 1f );
			float middleWeight = Mathf.Clamp( 1.0f - Mathf.Abs( Level.distanceFactor -  40 ) / 200, 0f, 1f );
			float nearWeight = Mathf.Clamp( 1.0f - Mathf.Abs( Level.distanceFactor + 230 ) / 200, 0f, 1f );

			// Column weights peak at pan -350, 0 and 350 and fall to 0 over 350 units, so inside
			// [-350, 350] the three weights sum to 1. Pan -100 gives left ≈ 0.286, centre ≈ 0.714
			// and right 0. Beyond ±350 only the outer column is left, and it fades: pan -500 gives
			// left ≈ 0.571.
			float panHardLeft   = Mathf.Clamp( 1.0f - Mathf.Abs(  Level.panFactor + 350 ) / 350, 0f, 1f );
			float panCenter     = Mathf.Clamp( 1.0f - Mathf.Abs(  Level.panFactor       ) / 350, 0f, 1f );
			float panHardRight  = Mathf.Clamp( 1.0f - Mathf.Abs(  Level.panFactor - 350 ) / 350, 0f, 1f );

			// A channel's volume is volumeFactor × column weight × row weight. With volumeFactor
			// 1, pan -100 and distance 155, FarLeft gets 0.286 × 0.425 ≈ 0.121.
			UpdateChannel( listOfDynamicAS[ (int)ChannelsSet.FarLeft     ], Level.volumeFactor * panHardLeft  * farWeight, 0 );
			UpdateChannel( listOfDynamicAS[ (int)ChannelsSet.MiddleLeft  ], Level.volumeFactor * panHardLeft  * middleWeight, 0 );
			UpdateChannel( listOfDynamicAS[ (int)ChannelsSet.NearLeft    ], Level.volumeFactor * panHardLeft  * nearWeight, 0 );

			// Start delays of 0, 500 and 1000 samples offset the left, centre and right columns so
			// they do not begin in step.
			UpdateChannel( listOfDynamicAS[ (int)ChannelsSet.FarCenter   ], Level.volumeFactor * panCenter    * farWeight, 500 );
			UpdateChannel( listOfDynamicAS[ (int)ChannelsSet.MiddleCenter] ,Level.volumeFactor * panCenter    * middleWeight, 500 );
			UpdateChannel( listOfDynamicAS[ (int)ChannelsSet.NearCenter  ], Level.volumeFactor * panCenter    * nearWeight, 500 );

			UpdateChannel( listOfDynamicAS[ (int)ChannelsSet.FarRight    ], Level.volumeFactor * panHardRight * farWeight, 1000 );
			UpdateChannel( listOfDynamicAS[ (int)ChannelsSet.MiddleRight ], Level.volumeFactor * panHardRight * middleWeight, 1000 );
			UpdateChannel( listOfDynamicAS[ (int)ChannelsSet.NearRight   ], Level.volumeFactor * panHardRight * nearWeight, 1000 );
		}

		//-----------------------------------------------------------------

		void Update()
		{
			// Channels are mixed from whatever factors Level holds before this frame's
			// Level.Update runs.
			UpdateSFX();

			Level.Update();
		}

		void LateUpdate()
		{
			if( widgetWarEnergy != null )
				_fxWarEnergyAttractor = widgetWarEnergy.thumbPosition;
			if( widgetWarTrophy != null )
				_fxWarTrophyAttractor = widgetWarTrophy.thumbPosition;

			if( fxWarEnergy != null )
			{
				// GetParticles fills at most the buffer's length, and SetParticles replaces the
				// system's particles. If the buffer held fewer than maxParticles, live particles
				// past its end would be lost.
				if( _fxWarEnergyParticles == null || _fxWarEnergyParticles.Length < fxWarEnergy.maxParticles )
					_fxWarEnergyParticles = new ParticleSystem.Particle[ fxWarEnergy.maxParticles ];

				int numParticlesAlive = fxWarEnergy.GetParticles( _fxWarEnergyParticles );

				// Each live particle moves toward the attractor by t = 1 - lifetime /
				// startLifetime, where lifetime is the time left. With startLifetime 2 and
				// lifetime 1.5, t = 0.25, so the particle covers a quarter of the remaining gap
				// this frame. The step is applied to the current position every frame, so the pull
				// compounds as t nears 1.
				for( int i = 0; i < numParticlesAlive; i++ )
					_fxWarEnergyParticles[i].position = Vector3.Lerp( _fxWarEnergyParticles[i].position, _fxWarEnergyAttractor, 1.0f - _fxWarEnergyParticles[i].lifetime / _fxWarEnergyParticles[i].startLifetime );

				fxWarEnergy.SetParticles( _fxWarEnergyParticles, numParticlesAlive );
			}

			// Trophy particles use the same buffer and pull rules as the energy particles.
			if( fxWarTrophy != null )
			{
				if( _fxWarTrophyParticles == null || _fxWarTrophyParticles.Length < fxWarTrophy.maxParticles )
					_fxWarTrophyParticles = new ParticleSystem.Particle[ fxWarTrophy.maxParticles ];

				int numParticlesAlive = fxWarTrophy.GetParticles( _fxWarTrophyParticles );

				for( int i = 0; i < numParticlesAlive; i++ )
					_fxWarTrophyParticles[i].position = Vector3.Lerp( _fxWarTrophyParticles[i].position, _fxWarTrophyAttractor, 1.0f - _fxWarTrophyParticles[i].lifetime / _fxWarTrophyParticles[i].startLifetime );

				fxWarTrophy.SetParticles( _fxWarTrophyParticles, numParticlesAlive );
			}
		}

		/// <summary>
		/// Draws each trajectory node's index at the node's screen position, with z forced to 0.
		/// GUI calls work only during OnGUI, so this method has to be called from there.
		/// </summary>
		private void DrawRoute( LevelVO_Building.Route route, Color color )
		{
			if( route == null )
				return;

			for( int i = 0; i < route.trajectory.Count; i++ )
			{
				List< LevelVO_Node > tr = route.trajectory;
				Vector3 labelPos = Camera.main.WorldToScreenPoint( new Vector3( tr[ i ].position.x, tr[ i ].position.y, 0));
				// GUI.color is left set to color after this method returns.
				GUI.color = color;
				// WorldToScreenPoint measures y from the bottom, while GUI rectangles measure it
				// from the top, so y is flipped with pixelHeight - y.
				GUI.Label( new Rect( labelPos.x, Camera.main.pixelHeight - labelPos.y, 24f, 24f ), i.ToString());
			}
		}
	}
}
