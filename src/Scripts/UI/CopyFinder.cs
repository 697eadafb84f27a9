/*
 * Replaces a Text component's content, which holds a copy id, with the localized string from
 * CopyMachine and applies its font, style and size multiplier. Start tries once; if the id is not
 * found yet, for example because CopyMachine has not loaded, Update retries every frame until it
 * is. The font size is scaled only once, on the first frame it is nonzero.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class CopyFinder : MonoBehaviour
{
		private bool copyLoaded = false;
		private bool fontSizeSet = false;

		public CopyMachine copyMachine;
		private Text textField;

		void Start ()
		{
				if(!copyLoaded)
				{
						textField = gameObject.GetComponent<Text>();

						Copy copyItem = copyMachine.getTextByID(textField.text);
						textField.font = copyMachine.gameFont;
						textField.fontStyle = copyMachine.fontStyle;

						if(copyItem != null){
								textField.text = copyItem.value;
								copyLoaded = true;
						}else{
								// Returning here leaves the size scaling to Update.
								return;
						}

						int currFontSize = textField.fontSize;

						if(!fontSizeSet && currFontSize != 0){
								textField.fontSize = (int)(currFontSize * copyMachine.fontSizeMultiplier);
								fontSizeSet = true;
						}
				}
		}
	
		// Update is called once per frame
		void Update ()
		{

				if(!copyLoaded){
						Copy copyItem = copyMachine.getTextByID(textField.text);
						textField.font = copyMachine.gameFont;
						textField.fontStyle = copyMachine.fontStyle;
						if(copyItem != null){
								textField.text = copyItem.value;
								copyLoaded = true;
						}
				}

				int currFontSize = textField.fontSize;
		
				if(!fontSizeSet && currFontSize != 0){
						textField.fontSize = (int)(currFontSize * copyMachine.fontSizeMultiplier);
						fontSizeSet = true;
				}
		}
}
