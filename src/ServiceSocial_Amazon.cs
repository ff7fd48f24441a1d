using UnityEngine.SocialPlatforms.GameCenter;

namespace MiroLor
{
	public class ServiceSocial_Amazon : ServiceSocial<ServiceSocial_Amazon>
	{
		public ServiceSocial_Amazon () : base ()
		{
		}

		/// <summary>
		/// Empty, so no Social sign-in happens on this platform.
		/// </summary>
		public override void Authenticate ()
		{
			// For now there's nothing special to do...
		}
	}
}
