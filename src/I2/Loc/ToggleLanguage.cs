/*
 * Cycles the current localization language every three seconds, starting three seconds after Start
 * and wrapping from the last language back to the first.
 */
using UnityEngine;

namespace I2.Loc
{
	public class ToggleLanguage : MonoBehaviour
	{
		void Start()
		{
			Invoke("test", 3);
		}

		void test()
		{
			var allLanguages = LocalizationManager.GetAllLanguages();
			var ind = allLanguages.IndexOf(LocalizationManager.CurrentLanguage);

			// If the current language is not in the list, IndexOf gives -1, so the cycle restarts
			// at the first entry.
			if (ind < 0)
			{
				ind = 0;
			} 
			else
			{
			    ind = (ind + 1) % allLanguages.Count;
			}
			LocalizationManager.CurrentLanguage = allLanguages[ind];

			Invoke("test", 3);
		}
	}
}
