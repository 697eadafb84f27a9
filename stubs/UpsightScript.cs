// Stand-in for the Upsight ad and analytics plugin glue on the "UpsightScript" object: no ad is shown and nothing
// leaves the machine; the end-of-game content request is only written to the transcript.
using UnityEngine;

public class UpsightScript : MonoBehaviour {
	public void GameEnd() {
		EngineHost.Record("ad game end");
	}
}
