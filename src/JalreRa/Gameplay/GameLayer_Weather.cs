/*
 * Drives a particle system as weather by emitting particles by hand through three phases of a
 * timer counted from Play. Values ramp from start to work settings until startTime, hold the work
 * settings until workTime, then ramp to close settings until closeTime. After closeTime the system
 * stops, and the next Update deactivates the object. The settings cover the size range, particle
 * lifetime, rotation angle, downward speed and emission interval. Play resets the timers; Stop
 * either jumps to the closing ramp or stops at once.
 */
using UnityEngine;

namespace MiroLor.JalreRa.Gameplay
{
	public class GameLayer_Weather: MonoBehaviour
	{
		public  GameObject     go;
		public  ParticleSystem fx;
		
		public  float width  = 1280.0f;
		public  float height = 1280.0f;
		
		/// <summary>
		/// These are seconds between single emissions: 0.01 allows up to 100 particles a second.
		/// </summary>
		public  float startEmitTime = 0.1f;
		public  float workEmitTime  = 0.01f;
		public  float closeEmitTime = 0.1f;
		
		public static ParticleSystem fxWeather_RainEasy;
		public static ParticleSystem fxWeather_RainMiddle;
		public static ParticleSystem fxWeather_RainHeavy;
			                
		public static ParticleSystem fxWeather_SnowfallEasy;
		public static ParticleSystem fxWeather_SnowfallMiddle;
		public static ParticleSystem fxWeather_SnowfallHeavy;
			                
		public static ParticleSystem fxWeather_WindGustEasy;
		public static ParticleSystem fxWeather_WindGustMiddle;
		public static ParticleSystem fxWeather_WindGustHeavy;
		
		/// <summary>
		/// These are absolute times since Play, not durations. The defaults give a ramp from 0 to
		/// 10 s, a hold until 50 s and a wind-down until 60 s.
		/// </summary>
		public  float startTime = 10.0f;
		public  float workTime  = 50.0f;
		public  float closeTime = 60.0f;
		
		public  float startLifeTime = 1.0f;
		public  float workLifeTime  = 1.0f;
		public  float closeLifeTime = 1.0f;
		
		public  float startWindDirection = -10.0f;
		public  float workWindDirection  = -45.0f;
		public  float closeWindDirection = -10.0f;
		
		public  float startWindPower = 0.0f;
		public  float workWindPower  = 100.0f;
		public  float closeWindPower = 0.0f;
		
		public  float startMinSize = 12.0f;
		public  float workMinSize  = 16.0f;
		public  float closeMinSize = 12.0f;
		
		public  float startMaxSize = 16.0f;
		public  float workMaxSize  = 24.0f;
		public  float closeMaxSize = 16.0f;

		/// <summary>
		/// timer counts seconds since Play; emitTimer holds the time owed for emission that hasn't
		/// been emitted yet.
		/// </summary>
		private  float timer;
		private  float emitTimer;
		
		public void Play(float startTime, float workTime, float closeTime)
		{
			this.startTime = startTime;
			this.workTime  = workTime;
			this.closeTime = closeTime;
			
			// Without a particle system, the new times are stored but nothing is activated and the
			// timers aren't reset.
			if (fx)
			{
				go.SetActive(true);
				fx.Play();
				timer     = 0.0f;
				emitTimer = 0.0f;
			}
		}
		
		public void Stop(bool smooth)
		{
			if (smooth)
			{
				// A smooth stop jumps straight into the closing ramp. With the default times, a
				// timer at 5 becomes 50 and the effect fades over the next 10 seconds; a timer
				// already past 50 is left alone.
				if (timer < workTime) { timer = workTime; }
			}
			else
			{
				fx.Stop();
				go.SetActive(false);
			}
		}
		
		
		protected void Awake()
		{
			// Needs a ParticleSystem on this same object; it is stopped so nothing plays before
			// Play.
			go = gameObject;
			fx = gameObject.GetComponent<ParticleSystem>();
			fx.Stop();
		}
		
		protected void Start()
		{
			// Starts hidden; Play activates the object again.
			go.SetActive(false);
		}
		
        protected void Update()
		{
			// Unity stops calling Update once the object is inactive, so only Play brings the
			// effect back.
			if (fx.isStopped) { go.SetActive(false); return; }
		
			timer     += Time.deltaTime;
			emitTimer += Time.deltaTime;
			
			if (timer > closeTime) { fx.Stop(); return; }
			
			float t;
			
			float minSize;
			float maxSize;
			float lifeTime;
			float angle;
			float power;
			float time;
			
			if (timer < startTime)
			{
				// For example, with startTime 10, a timer of 2.5 gives t 0.25, so the minimum size
				// lerps from 12 towards 16 to 13.
				t = timer / startTime;
				
				minSize  = Mathf.Lerp(startMinSize,       workMinSize,       t);
				maxSize  = Mathf.Lerp(startMaxSize,       workMaxSize,       t);
				lifeTime = Mathf.Lerp(startLifeTime,      workLifeTime,      t);
				angle    = Mathf.Lerp(startWindDirection, workWindDirection, t);
				power    = Mathf.Lerp(startWindPower,     workWindPower,     t);
				time     = Mathf.Lerp(startEmitTime,      workEmitTime,      t);
			}
			else if (timer > workTime)
			{
				// For example, with workTime 50 and closeTime 60, a timer of 55 gives t 0.5, so
				// the power lerps from 100 towards 0 to 50.
				t = (timer - workTime) / (closeTime - workTime);
				
				minSize  = Mathf.Lerp(workMinSize,        closeMinSize,       t);
				maxSize  = Mathf.Lerp(workMaxSize,        closeMaxSize,       t);
				lifeTime = Mathf.Lerp(workLifeTime,       closeLifeTime,      t);
				angle    = Mathf.Lerp(workWindDirection,  closeWindDirection, t);
				power    = Mathf.Lerp(workWindPower,      closeWindPower,     t);
				time     = Mathf.Lerp(workEmitTime,       closeEmitTime,      t);
			}
			else
			{
				minSize  = workMinSize;
				maxSize  = workMaxSize;
				lifeTime = workLifeTime;
				angle    = workWindDirection;
				power    = workWindPower;
				time     = workEmitTime;
			}
			
			// Emits one particle per elapsed interval and carries the remainder. A 0.033 s frame
			// at a 0.01 s interval emits three particles and keeps 0.003. The interval must stay
			// above zero for this loop to end.
			while (emitTimer >= time)
			{
				emitTimer -= time;
				
				// The spawn point is random within a width-by-height rectangle centred on the
				// local origin, at this object's local z.
				Vector3 p = new Vector3(ShadowMath.RandomRange(-width * 0.5f, width * 0.5f), ShadowMath.RandomRange(-height * 0.5f, height * 0.5f), transform.localPosition.z);
				Vector3 v = new Vector3(0.0f, -power, 0.0f);
				
				// The tilt comes from rotating the whole object by angle about z, while the
				// velocity itself always points straight down at power units.
				gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
				
				ParticleSystem.EmitParams param;
				param               = new ParticleSystem.EmitParams();
				param.position      = p;
				param.startSize     = ShadowMath.RandomRange(minSize, maxSize);
				param.startLifetime = lifeTime;
				param.startColor    = new Color32(255, 255, 255, 255);
				param.velocity      = v;
				
				fx.Emit(param, 1);
			}
		}
	}
}
