/*
 * When enabled, turns on the toggle for the current localization language, accepting either its
 * two-letter code or its English name. Any other language leaves all toggles as they are.
 */
using UnityEngine;
using UnityEngine.UI;

public class selectedLanguagePicker : MonoBehaviour
{
	public Toggle englishToggle;
	public Toggle spanishToggle;
	public Toggle portugueseToggle;

	void OnEnable() {
		string currentLanguage = I2.Loc.LocalizationManager.CurrentLanguage;
		if ( currentLanguage == "EN" || currentLanguage == "English" ) {
			englishToggle.isOn = true;
		} else if ( currentLanguage == "ES" || currentLanguage == "Spanish" ) {
			spanishToggle.isOn = true;
		} else if ( currentLanguage == "PT" || currentLanguage == "Portuguese") {
			portugueseToggle.isOn = true;
		}
	}
}
