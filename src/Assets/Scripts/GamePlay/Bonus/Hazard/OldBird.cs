using UnityEngine;

public class OldBird : CustomCollisionHandler {

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public override void InvokeCustomCollision(GameObject narwhalReference)
    {
        // Both lookups go by object name, so renaming UI or CrossFadeManager breaks this at
        // runtime.
        GameObject.Find("UI").SendMessage("StartBirdStain");
        GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayAudio("eww");
    }
}
