/*
 * Loads the localized text table and font settings for the device's system language and answers
 * lookups by id. loadCopy, run in Start, chooses a resource file, font, style and size multiplier,
 * then parses the file's JSON "copy" array into a dictionary keyed by id, which getTextByID reads.
 * Callers such as CopyFinder and ComboTextController poll until the data and font are ready.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One localized string and the id it is looked up by.
/// </summary>
public class Copy
{
		public string id;
		public string value;

		public Copy(string id, string value){
				this.id = id;
				this.value = value;
		}
}

public class CopyMachine : MonoBehaviour
{
		JSONNode copyData;
		Dictionary<string,Copy> copyDictionary;

		public Font gameFont;
		public Font[] availableFonts;

		public FontStyle fontStyle;

		public float fontSizeMultiplier = 1f;

		void Start ()
		{
				loadCopy();
		}

		void Update ()
		{
		
		}

		public void loadCopy()
		{
				// Defaults for languages without a case: the English file, the first font, bold,
				// and a 0.8 size multiplier. Only English, Russian and Polish change the
				// multiplier, so the other listed languages keep 0.8.
				string selectedFile = "Copy/english";

				gameFont = availableFonts[0];
				fontStyle = FontStyle.Bold;
				fontSizeMultiplier = 0.8f;

				switch(Application.systemLanguage)
				{

				case SystemLanguage.English:
						
						selectedFile = "Copy/english";

						gameFont = availableFonts[0];
						fontStyle = FontStyle.Bold;
						fontSizeMultiplier = 1f;

						break;

				case SystemLanguage.Portuguese:

						selectedFile = "Copy/portuguese";

						gameFont = availableFonts[1];
						fontStyle = FontStyle.Normal;

						break;

				case SystemLanguage.Dutch:

						selectedFile = "Copy/dutch";

						gameFont = availableFonts[1];
						fontStyle = FontStyle.Normal;

						break;

				case SystemLanguage.German:

						selectedFile = "Copy/german";

						gameFont = availableFonts[1];
						fontStyle = FontStyle.Normal;

						break;

				case SystemLanguage.French:

						selectedFile = "Copy/french";

						gameFont = availableFonts[1];
						fontStyle = FontStyle.Normal;

						break;

				case SystemLanguage.Korean:

						selectedFile = "Copy/korean";

						gameFont = availableFonts[3];
						fontStyle = FontStyle.Normal;

						break;

				case SystemLanguage.Chinese:

						selectedFile = "Copy/chinese";

						gameFont = availableFonts[3];
						fontStyle = FontStyle.Normal;

						break;

				case SystemLanguage.Spanish:
						
						// Spanish uses the European file only when the time zone's standard name
						// is exactly CET.
						string timeZoneName = System.TimeZone.CurrentTimeZone.StandardName;

						if(timeZoneName == "CET"){
								selectedFile = "Copy/spanish_eu";
						}else{
								selectedFile = "Copy/spanish";
						}
							
						gameFont = availableFonts[1];
						fontStyle = FontStyle.Normal;
						break;

				case SystemLanguage.Russian:

						selectedFile = "Copy/russian";

						gameFont = availableFonts[2];
						fontStyle = FontStyle.Normal;
						fontSizeMultiplier = 0.65f;

						break;

				case SystemLanguage.Norwegian:

						selectedFile = "Copy/norwegian";

						gameFont = availableFonts[1];
						fontStyle = FontStyle.Normal;

						break;

				case SystemLanguage.Polish:

						selectedFile = "Copy/polish";

						gameFont = availableFonts[2];
						fontStyle = FontStyle.Normal;
						fontSizeMultiplier = 0.65f;

						break;

				case SystemLanguage.Swedish:

						selectedFile = "Copy/swedish";

						gameFont = availableFonts[1];
						fontStyle = FontStyle.Normal;
						
						break;

				case SystemLanguage.Italian:

						selectedFile = "Copy/italian";

						gameFont = availableFonts[1];
						fontStyle = FontStyle.Normal;

						break;
				}

				// Needs at least four fonts, since index 3 is either the Chinese and Korean font
				// or unloaded for every other language.
				if(Application.systemLanguage != SystemLanguage.Chinese && Application.systemLanguage != SystemLanguage.Korean){
						Resources.UnloadAsset(availableFonts[3]);
				}

				TextAsset copy = (TextAsset)Resources.Load(selectedFile, typeof(TextAsset));
				copyData = JSON.Parse(copy.text);

				JSONArray copyArr = copyData["copy"].AsArray;

				copyDictionary = new Dictionary<string, Copy>();

				// Each entry needs a unique id, because Dictionary.Add throws on a duplicate key.
				for(int i=0;i< copyArr.Count;i++){
						Copy currCopy = new Copy(copyArr[i]["id"],copyArr[i]["value"]);
						copyDictionary.Add(copyArr[i]["id"],currCopy);
				}
		}

		/// <summary>
		/// Returns null before loadCopy has run and for unknown ids.
		/// </summary>
		public Copy getTextByID(string id)
		{
				if(object.ReferenceEquals(copyDictionary,null)){
						return null;
				}else{
						return copyDictionary.ContainsKey(id) ? copyDictionary[id] : null;
				}
		}
}
