/*
 * Picks the localization language once, when instance is first read, by matching the name of
 * Unity's system language against fixed lists and falling back to English, then logs the choice.
 * Because the constructor runs only when the singleton is first created, the language is set on
 * first access and is not checked again.
 */
using UnityEngine;

namespace MiroLor
{
	/// <summary>
	/// Holds no state beyond the singleton; its only effect is the value written to
	/// Localization.language in the constructor.
	/// </summary>
	public class ServiceLocalization_Local : IServiceLocalization
	{
		static private ServiceLocalization_Local _instance = null;

		static public ServiceLocalization_Local instance
		{
			get
			{
				if (null == _instance)
				{
					_instance = new ServiceLocalization_Local ();
				}
				return _instance;
			}
		}

		// We can use the Ctor to initialize our code... (The Ctor is only called when instance is called)
		ServiceLocalization_Local ()
		{
			// Compares the SystemLanguage enum name as text, and each branch lists the names that
			// map to one language; for example ChineseSimplified and ChineseTraditional both give
			// "Chinese".
			if (UnityEngine.Application.systemLanguage.ToString() == "schinese"
				|| UnityEngine.Application.systemLanguage.ToString() == "Chinese"
				|| UnityEngine.Application.systemLanguage.ToString() == "ChineseSimplified"
				|| UnityEngine.Application.systemLanguage.ToString() == "ChineseTraditional")
			{
				Localization.language = "Chinese";
			}
			else if (UnityEngine.Application.systemLanguage.ToString() == "koreana"
				|| UnityEngine.Application.systemLanguage.ToString() == "Korean")
			{
				Localization.language = "Korean";
			}
			else if (UnityEngine.Application.systemLanguage.ToString() == "russian"
				|| UnityEngine.Application.systemLanguage.ToString() == "Russian"
				|| UnityEngine.Application.systemLanguage.ToString() == "Belarusian"
				|| UnityEngine.Application.systemLanguage.ToString() == "Ukrainian")
			{
				// Belarusian and Ukrainian systems are given Russian text.
				Localization.language = "Russian";
			}
			else if (UnityEngine.Application.systemLanguage.ToString() == "portuguese"
				|| UnityEngine.Application.systemLanguage.ToString() == "Portuguese")
			{
				Localization.language = "Portuguese";
			}
			else if (UnityEngine.Application.systemLanguage.ToString() == "japanese"
				|| UnityEngine.Application.systemLanguage.ToString() == "Japanese")
			{
				Localization.language = "Japanese";
			}
			else if (UnityEngine.Application.systemLanguage.ToString() == "polish"
				|| UnityEngine.Application.systemLanguage.ToString() == "Polish")
			{
				Localization.language = "Polish";
			}
			else if (UnityEngine.Application.systemLanguage.ToString() == "italian"
				|| UnityEngine.Application.systemLanguage.ToString() == "Italian")
			{
				Localization.language = "Italian";
			}
			else if (UnityEngine.Application.systemLanguage.ToString() == "dutch"
					|| UnityEngine.Application.systemLanguage.ToString() == "Dutch")
				{
					Localization.language = "Dutch";
				}
			else if (UnityEngine.Application.systemLanguage.ToString() == "french"
				|| UnityEngine.Application.systemLanguage.ToString() == "French")
			{
				Localization.language = "French";
			}
			else if (UnityEngine.Application.systemLanguage.ToString() == "german"
				|| UnityEngine.Application.systemLanguage.ToString() == "German")
			{
				Localization.language = "German";
			}
			else if (UnityEngine.Application.systemLanguage.ToString() == "spanish"
				|| UnityEngine.Application.systemLanguage.ToString() == "Spanish")
			{
				Localization.language = "Spanish";
			}
            
			// English...
			else
			{
				// Any language not matched above, including Unknown, ends up here.
				Localization.language = "English";
			}

			// Logged after the choice, so the output shows how many languages Localization knows,
			// the system language name and the language picked.
			ShadowDebug.Log ("ServiceLocalization_Local: knownLanguages = " + Localization.knownLanguages.Length);
			ShadowDebug.Log ("ServiceLocalization_Local: systemLanguage = " + UnityEngine.Application.systemLanguage.ToString ());
			ShadowDebug.Log ("ServiceLocalization_Local: language = " + Localization.language);
		}
	}
}
