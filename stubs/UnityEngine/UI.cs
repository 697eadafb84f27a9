// Stand-in for Unity's UI (UnityEngine.UI), not the engine: texts, images, buttons and the canvas scaler as state only.
namespace UnityEngine.UI {
	public class Graphic : MonoBehaviour {
		public Color color { get; set; } = new Color(1, 1, 1);
	}

	// The width of its RectTransform follows the text, as the game's text fields are fitted to their content:
	// each character a fixed share of the font size.
	public class Text : Graphic {
		string mText = "";
		int mFontSize = 14;

		public string text { get { return mText; } set { mText = value ?? ""; Fit(); } }
		public int fontSize { get { return mFontSize; } set { mFontSize = value; Fit(); } }
		public Font font { get; set; }
		public FontStyle fontStyle { get; set; }

		void Fit() {
			if (transform is RectTransform rect) {
				float width = 0;
				foreach (char ch in mText) {
					width += 0.35f + (ch % 5) * 0.06f;
				}
				rect.sizeDelta = new Vector2(width * mFontSize, rect.sizeDelta.y);
			}
		}
	}

	public class Image : Graphic {
		public Sprite sprite { get; set; }

		// Sprites carry no pixel size here, so the rect stays as it is.
		public void SetNativeSize() { }
	}

	public class Button : MonoBehaviour { }

	public class CanvasScaler : MonoBehaviour {
		public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
	}
}
