using UnityEngine;

public class SnowCenter : MonoBehaviour {

    public GameCamera camera;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        Vector3 cameraPos = camera.transform.position;
       // Follows the camera horizontally but pins the height at y = 30.
       cameraPos.y = 30;

       gameObject.transform.position = cameraPos;
	}
}
