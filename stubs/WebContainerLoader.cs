// Stand-in for the in-app web view loader on the "WebLoader" object: there is no web view; closing it is only
// written to the transcript.
using UnityEngine;

public class WebContainerLoader : MonoBehaviour {
	public void WebContentClosed() {
		EngineHost.Record("web closed");
	}
}
