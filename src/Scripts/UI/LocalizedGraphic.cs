/*
 * Picks the sprite for the device's system language from twelve inspector slots and assigns it
 * once, in Start, to this object's Image. Languages without a case, Italian among them, fall back
 * to the English sprite.
 */
using UnityEngine;

public class LocalizedGraphic : MonoBehaviour {

	public Sprite graphicEnglish;
	public Sprite graphicPortuguese;
	public Sprite graphicDutch;
	public Sprite graphicGerman;
	public Sprite graphicFrench;
	public Sprite graphicKorean;
	public Sprite graphicChinese;
	public Sprite graphicRussian;
	public Sprite graphicSpanish;
	public Sprite graphicNorwegian;
	public Sprite graphicPolish;
	public Sprite graphicSwedish;

	// Use this for initialization
	void Start () {

		Sprite selectedSprite = graphicEnglish;

		switch(Application.systemLanguage)
		{
				
		case SystemLanguage.English:
				
			selectedSprite = graphicEnglish;
				
			break;
				
		case SystemLanguage.Portuguese:
				
			selectedSprite = graphicPortuguese;

			break;
				
		case SystemLanguage.Dutch:
				
			selectedSprite = graphicDutch;

			break;
				
		case SystemLanguage.German:
				
			selectedSprite = graphicGerman;

			break;
				
		case SystemLanguage.French:
				
			selectedSprite = graphicFrench;

			break;
				
		case SystemLanguage.Korean:
				
			selectedSprite = graphicKorean;
				
			break;
				
		case SystemLanguage.Chinese:
				
			selectedSprite = graphicChinese;
				
			break;

		case SystemLanguage.Russian:
				
			selectedSprite = graphicRussian;

			break;
				
		case SystemLanguage.Spanish:
			
			selectedSprite = graphicSpanish;

			break;
				
		case SystemLanguage.Norwegian:
			
			selectedSprite = graphicNorwegian;

			break;
				
		case SystemLanguage.Polish:
				
			selectedSprite = graphicPolish;

			break;
				
		case SystemLanguage.Swedish:
				
			selectedSprite = graphicSwedish;
				
			break;

		}

		// The sprite is assigned even when the chosen slot is empty, so each listed language needs
		// its slot filled.
		gameObject.GetComponent<UnityEngine.UI.Image>().sprite = selectedSprite;
	}
}
