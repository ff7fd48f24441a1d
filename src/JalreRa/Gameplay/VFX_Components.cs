/*
 * Scene effects built on the VFX base class, each advanced frame by frame in Update after the base
 * Update. The explosion jumps to a random screen point every few seconds and replays its sound,
 * panned and pitched by that point. The lightning effect builds a noise path when Space is pressed
 * and walks a trail along it. The meteor flies from start to end over a set time and then plays
 * its impact effects. The tornado wanders between random screen targets for a limited lifetime
 * while its wind sound follows its position.
 */
#region

using UnityEngine;

#endregion

namespace MiroLor.JalreRa.Gameplay
{
	public class VFX_Explosion : VFX
	{
		protected AudioSource explosion;
		/// <summary>
		/// Counts down to the next burst; starting at 3, the first burst comes after about three
		/// seconds.
		/// </summary>
		protected float timer = 3f;

		public VFX_Explosion()
		{
		}

		protected override void Awake()
		{
			base.Awake();
		}

		// Use this for initialization
		protected override void Start()
		{
			base.Start();
			explosion = GetComponent<AudioSource>();
		}

		// Update is called once per frame
		protected override void Update()
		{
			base.Update();
			if (timer < 0 &&
			    gameObject.activeSelf)
			{
				// The next gap is between 3 and 8 seconds, since Random.value lies in 0 to 1.
				timer = Random.value * 5 + 3;
				// Subtracting half the screen size centres the random range on the parent's
				// origin.
				var target = new Vector2(ShadowMath.RandomValue(Screen.width) - Screen.width / 2,
				                         ShadowMath.RandomValue(Screen.height) - Screen.height / 2);
				transform.localPosition = target;
				// Deactivating and then reactivating runs the object's disable and enable
				// callbacks again at the new position.
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				explosion.Play();
				// Pan follows x and pitch falls with height. For example, x = 256 pans 0.5 to the
				// right, and y = 384 gives pitch 0.75.
				explosion.panStereo = target.x / 512;
				explosion.pitch = 1 - target.y / 1536;
			}
			if (timer >= 0)
			{
				timer -= Time.deltaTime;
			}
		}
	}

	public class VFX_Lighting : VFX
	{
		private Vector3 currPoint = Vector3.zero;
		private Vector3 nextPoint = Vector3.zero;
		private Vector3 normTrail = Vector3.zero;

		public UnityEngine.LineRenderer line;

		public Vector2 start;
		public Vector2 end;
		public float time = 3f;

		public float timer;
		private bool strike;

		private AudioClip sfxStart;
		/// <summary>
		/// Number of samples in the path; pointID wraps around modulo this count.
		/// </summary>
		private int pointCount = 64;
		private int pointID;

		private readonly System.Collections.Generic.List<Vector3> points = new System.Collections.Generic.List<Vector3>();
		public TrailRenderer trail;

		/// <summary>
		/// Stores the parameters and resets timer; when sfxStart is given, it plays once at the
		/// world origin.
		/// </summary>
		public void Play(Vector2 start,
		                 Vector2 end,
		                 float time,
		                 AudioClip sfxStart,
		                 AudioClip sfxEnd)
		{
			this.start = start;
			this.end = end;
			this.time = time;
			timer = 0;
			this.sfxStart = sfxStart;
			if (this.sfxStart != null)
			{
				AudioSource.PlayClipAtPoint(this.sfxStart, Vector3.zero);
			}
		}

		protected override void Start()
		{
			base.Start();
		}

		// Update is called once per frame
		protected override void Update()
		{
			base.Update();
			// Space rebuilds the path with a fresh seed. t runs from 0 to 1 over pointCount
			// samples, so x spans -400 to 400, and noise n maps to y = n*600-300 (n = 0.5 gives y
			// = 0).
			if (Input.GetKeyDown(KeyCode.Space))
			{
				var seed = (uint)ShadowMath.RandomValue(1000);
				points.Clear();
				strike = true;
				for (var i = 0; i < pointCount; i++)
				{
					var t = i / (float)(pointCount - 1);
					var n = ShadowMath.PerlinNoise1D(t, 0.5f, 8, seed);
					points.Add(new Vector3(t * 800 - 400, n * 600 - 300));
				}
			}

			if (trail &&
			    points.Count > 0)
			{
				// After a rebuild, both points restart at the origin, so the trail begins again
				// from the centre.
				if (strike)
				{
					strike = false;
					currPoint = Vector3.zero;
					nextPoint = Vector3.zero;
				}

				var length = (currPoint - nextPoint).magnitude;
				// The head travels 10000 units per second. When the remaining gap is shorter than
				// one step, it snaps to the target sample and aims at the next one instead of
				// overshooting.
				var moveSpeed = Time.deltaTime * 10000;
				if (length < moveSpeed)
				{
					pointID++;
					pointID %= pointCount;
					currPoint = nextPoint;
					nextPoint = points[pointID];

					// Avoids normalizing a zero vector when two consecutive samples coincide; the
					// head then stays still for that segment.
					if ((currPoint - nextPoint).sqrMagnitude > 0)
					{
						normTrail = (nextPoint - currPoint).normalized;
					}
					else
					{
						normTrail = Vector3.zero;
					}
				}
				else
				{
					currPoint += normTrail * moveSpeed;
				}

				trail.transform.localPosition = currPoint;
			}
		}
	}

	public class VFX_Meteor : VFX
	{
		public Vector2 start;
		public Vector2 end;
		public float time = 3f;

		public float timer = 0;
		public ParticleSystem meteor;
		public ParticleSystem trail;
		public ParticleSystem crack;
		public ParticleSystem flash;
		public ParticleSystem fire;
		private AudioClip sfxEnd;

		private AudioClip sfxStart;

		/// <summary>
		/// Because timer is reset to 0, Update interpolates again from start.
		/// </summary>
		public void Play(Vector2 start,
		                 Vector2 end,
		                 float time,
		                 AudioClip sfxStart,
		                 AudioClip sfxEnd)
		{
			this.start = start;
			this.end = end;
			this.time = time;
			timer = 0;
			this.sfxStart = sfxStart;
			this.sfxEnd = sfxEnd;

			if (this.sfxStart != null)
			{
				AudioSource.PlayClipAtPoint(this.sfxStart, Vector3.zero);
			}
		}

		protected override void Start()
		{
			base.Start();
			if (meteor != null)
			{
				meteor.Play();
			}
			if (trail != null)
			{
				trail.Play();
			}
		}

		// Update is called once per frame
		protected override void Update()
		{
			base.Update();
			// Once timer reaches time, the meteor is placed exactly at end and the impact systems
			// and end sound fire once, since later frames fail timer < time. For example, with
			// time 2, after 1 s the meteor sits halfway between start and end.
			if (timer < time)
			{
				timer += Time.deltaTime;
				if (timer >= time)
				{
					transform.position = end;
					if (flash != null)
					{
						flash.Play();
					}
					if (fire != null)
					{
						fire.Play();
					}
					if (sfxEnd != null)
					{
						AudioSource.PlayClipAtPoint(sfxEnd, Vector3.zero);
					}
				}
				else
				{
					transform.position = Vector2.Lerp(start, end, timer / time);
				}
			}
		}
	}

	/**
	 * Moving around, have lifetime and always moving
	 */
	public class VFX_Tornado : VFX
	{
		public ParticleSystem debris;
		protected Vector2 direction = Vector2.zero;
		protected float distance;

		protected float distanceToTarget;
		protected float timerKill;
		protected float lifeTime;

		protected AudioSource wind;
		public Vector2 position = Vector2.zero;

		public Vector2 target = Vector2.zero;

		public VFX_Tornado()
		{
		}

		public ViewPanel_LevelField level
		{
			get; set;
		}

		// Use this for initialization
		protected override void Start()
		{
			base.Start();
			// Lifetime is 20 seconds plus a random extra from ShadowMath.RandomValue(10f).
			lifeTime = ShadowMath.RandomValue(10f) + 20f;
			wind = GetComponent<AudioSource>();
			wind.Play();
			transform.localPosition = new Vector2(ShadowMath.RandomValue(Screen.width) - Screen.width / 2,
			                                      ShadowMath.RandomValue(Screen.height) - Screen.height / 2);
			// Setting target to the spawn point makes NextTarget begin the first leg from there.
			target = transform.localPosition;
			NextTarget();
		}

		protected override void Awake()
		{
			base.Awake();
		}

		/// <summary>
		/// Makes the old target the current position, picks a new centred random target, and stores
		/// the unit direction and the length of the new leg.
		/// </summary>
		private void NextTarget()
		{
			position = target;
			target = new Vector2(ShadowMath.RandomValue(Screen.width) - Screen.width / 2,
			                     ShadowMath.RandomValue(Screen.height) - Screen.height / 2);
			direction = (target - position).normalized;
			distanceToTarget = (target - position).magnitude;
		}

		// Update is called once per frame
		protected override void Update()
		{
			base.Update();

			// Once lifetime runs out, the tornado stops moving. Stopping the particles with their
			// children in the frame it expires lets the base Update destroy the object once no
			// child particle is alive.
			if (lifeTime < 0)
			{
				return;
			}
			lifeTime -= Time.deltaTime;
			if (lifeTime < 0)
			{
				gameObject.GetComponent<ParticleSystem>().Stop(true);
			}

			// Speed is 60 units per second. When less than one step remains, the tornado jumps
			// onto the target and starts the next leg.
			var moveSpeed = 60 * Time.deltaTime;
			if (distanceToTarget < moveSpeed)
			{
				distance += distanceToTarget;
				NextTarget();
			}
			else
			{
				distance += moveSpeed;
				position += direction * moveSpeed;
				distanceToTarget -= moveSpeed;
			}
			timerKill -= Time.deltaTime;

			if (timerKill < 0)
			{
				timerKill = 0.1f;
			}

			// z stays fixed at 200. Pan and pitch track position the same way as in the explosion;
			// for example, x = -256 pans half left.
			transform.localPosition = new Vector3(position.x, position.y, 200);
			wind.panStereo = position.x / 512;
			wind.pitch = 1 - position.y / 1536;
		}
	}
}
