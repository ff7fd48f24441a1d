#region

using UnityEngine;

#endregion

namespace MiroLor.JalreRa
{
	/**
	 * Usable VFX
	 */
	public class VFX : MonoBehaviour
	{
		public GameObject root;
		public GameObject temp;
		public bool undying;
		public bool destroy;
		protected ParticleSystem[] effects;

		protected virtual void Awake()
		{
		}

		// Use this for initialization
		protected virtual void Start()
		{
			// Collected in Start, so Update must not run before Start; effects stays null until
			// then.
			effects = GetComponentsInChildren<ParticleSystem>();
		}

		// Update is called once per frame
		protected virtual void Update()
		{
			// destroy forces immediate removal, even when undying is set.
			if (destroy)
			{
				DestroyImmediate(gameObject);
				return;
			}
			if (undying)
			{
				return;
			}

			// 자식 레벨에서 Particle이 살아있으면 그대로 두도록한다
			foreach (var particle in effects)
			{
				if (particle.IsAlive())
				{
					return;
				}
			}
			OnDeath();
			DestroyImmediate(gameObject);
		}

		protected virtual void LateUpdate()
		{
		}

		protected virtual void OnBirth()
		{
		}

		protected virtual void OnDeath()
		{
		}
	}
}
