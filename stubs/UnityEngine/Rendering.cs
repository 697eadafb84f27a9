// Stand-in for Unity's rendering (UnityEngine), not the engine: nothing is drawn; renderers and cameras keep state only.
namespace UnityEngine {
	public class Sprite : Object { }

	public class Font : Object { }

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class Renderer : Component {
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }

		// A unit square around the object, scaled with it.
		public Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), 0));
			}
		}
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1);
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class Screen {
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
	}

	// Orthographic, looking down z without rotation; the screen is Screen.width x Screen.height pixels, origin at the
	// bottom left.
	public class Camera : Behaviour {
		static Camera sMain;

		public float orthographicSize { get; set; } = 5;

		// The first enabled camera of the scene (the stand-in has no tags).
		public static Camera main {
			get {
				if (sMain is null || !sMain.isActiveAndEnabled) {
					sMain = null;
					foreach (Component c in EngineHost.sComponents) {
						if (c is Camera cam && cam.isActiveAndEnabled) {
							sMain = cam;
							break;
						}
					}
				}
				return sMain;
			}
		}

		float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
	}

	public class Canvas : Behaviour { }

	public class CanvasRenderer : Component {
		float mAlpha = 1;

		public void SetAlpha(float alpha) { mAlpha = alpha; }
		public float GetAlpha() { return mAlpha; }
	}
}
