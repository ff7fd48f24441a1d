using UnityEngine.SocialPlatforms.GameCenter;


namespace MiroLor
{
	public class ServiceSocial_Fake : ServiceSocial<ServiceSocial_Fake>
	{
		public ServiceSocial_Fake () : base ()
		{
		}

		/// <summary>
		/// Overridden with an empty body so no Social sign-in is attempted.
		/// </summary>
		public override void Authenticate ()
		{
			// Nothing... (not even call the base (which does the wrong thing))
		}
	}
}
