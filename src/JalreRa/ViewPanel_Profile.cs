/*
 * Profile panel view. Its write-only properties push player details into labels when they are
 * assigned, and its read properties report the state of the sign-up and sign-in forms. The sign-up
 * toggle is checked first, so when both toggles are on, email and password come from the sign-up
 * inputs.
 */
#region

using UnityEngine;

#endregion

namespace MiroLor.JalreRa
{
	public class ViewPanel_Profile : View_Panel<ViewPanel_Profile>
	{
		public string playerDisplayName
		{
			set
			{
				if (labelPlayerDisplayName)
				{
					labelPlayerDisplayName.text = value;
				}
			}
		}

		public string playerEmail
		{
			set
			{
				if (labelPlayerEmail)
				{
					labelPlayerEmail.text = value;
				}
			}
		}

		public string playerID
		{
			set
			{
				if (labelPlayerID)
				{
					labelPlayerID.text = value;
				}
			}
		}

		public string displayName
		{
			get
			{
				// If the sign-up toggle is off, or the input or toggle is unassigned, the fixed
				// text "Player" is returned.
				if (inputSignUpDisplayName &&
				    toggleSignUp &&
				    toggleSignUp.value)
				{
					return inputSignUpDisplayName.value;
				}
				return "Player";
			}
		}

		public string email
		{
			get
			{
				if (inputSignUpEmail &&
				    toggleSignUp &&
				    toggleSignUp.value)
				{
					return inputSignUpEmail.value;
				}
				// The sign-in inputs are used only when sign-up did not apply; if neither toggle
				// is on, a placeholder word is returned.
				if (inputSignInEmail &&
				    toggleSignIn &&
				    toggleSignIn.value)
				{
					return inputSignInEmail.value;
				}
				return "Email";
			}
		}

		public string password
		{
			get
			{
				if (inputSignUpPassword &&
				    toggleSignUp &&
				    toggleSignUp.value)
				{
					return inputSignUpPassword.value;
				}
				if (inputSignInPassword &&
				    toggleSignIn &&
				    toggleSignIn.value)
				{
					return inputSignInPassword.value;
				}
				return "Password";
			}
		}

		public bool signUp
		{
			get
			{
				// An unassigned toggle reads as false.
				if (toggleSignUp)
				{
					return toggleSignUp.value;
				}
				return false;
			}
		}

		public bool signIn
		{
			get
			{
				if (toggleSignIn)
				{
					return toggleSignIn.value;
				}
				return false;
			}
		}

		public UILabel labelPlayerDisplayName;
		public UILabel labelPlayerEmail;
		public UILabel labelPlayerID;

		public UIButton buttonReset;
		public UIButton buttonRestore;

		public UIInput inputSignUpDisplayName;
		public UIInput inputSignUpEmail;
		public UIInput inputSignUpPassword;

		public UIInput inputSignInEmail;
		public UIInput inputSignInPassword;

		public UIToggle toggleSignUp;
		public UIToggle toggleSignIn;
	}
}
