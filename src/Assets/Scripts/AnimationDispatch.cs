using UnityEngine;

/// <summary>
/// Entry point for animation events; each call finds its target by scene object name, so renaming
/// "Narwhal" or "CrossFadeManager" breaks it.
/// </summary>
public class AnimationDispatch : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetNewHighScore()
	{
		GameObject.Find("Narwhal").SendMessage("SetNewHighScore");
	}

	public void PlayAudio()
	{
		GameObject.Find("CrossFadeManager").GetComponent<AudioManager>().PlayAudio("highscore");
	}

	public void TakeDonut()
	{
		PlayerProfile.RemoveDonut();
	}
}
