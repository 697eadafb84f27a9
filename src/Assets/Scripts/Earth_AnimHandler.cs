using UnityEngine;

public class Earth_AnimHandler : MonoBehaviour {
    public Animator earthAnim;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Scrubs state 0 of layer 0 by screen height. Viewport y 1 gives time 0, y 0.5 gives 0.35,
        // and y 0 gives 0.7.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(this.transform.position);
        Vector3 screenNormPos = Camera.main.ScreenToViewportPoint(screenPos);
        float clampAmount = 1 - screenNormPos.y;
        clampAmount *= 0.7f;
        clampAmount = Mathf.Clamp(clampAmount, 0, 1);
        earthAnim.Play(0, 0, clampAmount);
	}
}
