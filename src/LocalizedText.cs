/*
 * Replaces the Text's content at start with the first translation that matches the system
 * language, and keeps the authored text otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
	public List<TextTranslation> translations;

	// Start is called before the first frame update
	void Start()
    {
        // English systems skip the lookup, so English entries in translations are never applied.
        if (Application.systemLanguage != SystemLanguage.English) {
			foreach (TextTranslation textTranslation in translations) {
				if (textTranslation.lang == Application.systemLanguage) {
					GetComponent<Text>().text = textTranslation.text;
					break;
				}
			}
		}
    }
}

[System.Serializable]
public class TextTranslation {
	public SystemLanguage lang;
	[TextArea(1, 10)]
	public string text;
}
