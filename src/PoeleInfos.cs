/*
 * Holds a pan's display name, description and unlock hint. Start swaps them for the first
 * translation matching the system language, unless that language is English; with no match, the
 * defaults stay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PoeleInfos : MonoBehaviour {

	public string poeleName = string.Empty;
	
	[TextArea(3,10)]
	public string poeleDesc = string.Empty;
	
	[TextArea(3,10)]
	public string poeleAchievementDesc = string.Empty;

	public List<PoeleTranslation> translations;
	public bool isVideoRewarded;

	private void Start() {
		if(Application.systemLanguage != SystemLanguage.English){
			foreach (var v in translations)
			{
				if (v.lang == Application.systemLanguage)
				{
					poeleName = v.poeleName;
					poeleDesc = v.poeleDesc;
					poeleAchievementDesc = v.poeleAchievementDesc;
					break;
				}
			}
		}
	}
}
/// <summary>
/// One language's texts for a pan, edited in the inspector.
/// </summary>
[System.Serializable]
public class PoeleTranslation {
	public SystemLanguage lang;
	
	public string poeleName;
	
	[TextArea(1,10)]
	public string poeleDesc;

	[TextArea(1,10)]
	public string poeleAchievementDesc;
}
