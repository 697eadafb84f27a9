/*
 * Each frame moves the object so its x follows SkyObj.centerTgt, keeping its y. For ocean objects
 * it also subtracts an offset that is worked out once from the x centres of the child renderers.
 * Nothing moves while centerTgt is null.
 */
using UnityEngine;

public class CenterSkyObj : MonoBehaviour {
    public bool mIsOcean;
    private float mOffset;
    GameObject mCamera;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
        if (SkyObj.centerTgt != null) {
            float xPos = SkyObj.centerTgt.position.x;

            if (mIsOcean) {
                // An offset of 0 means "not yet computed", so a computed result of 0 (for example,
                // no child renderers) is recomputed every frame. A centre of exactly 0 is also
                // treated as unset. Example with centres 10, 20, 30: min=max=10; then 20 raises
                // only the max, so width=10; then 30 gives a gap of 20, and width stays 10. The
                // offset is (30-10+10)/2=15.
                if (mOffset == 0) {
                    float minX = 0;
                    float maxX = 0;
                    float width = 0;
                    Renderer[] tempRenderer = GetComponentsInChildren<Renderer>();
                    for (int i = 0; i < tempRenderer.Length; i++) {
                        bool minBool = false;
                        bool maxBool = false;

                        if (minX == 0 || minX > tempRenderer[i].bounds.center.x) {
                            minBool = true;
                            minX = tempRenderer[i].bounds.center.x;
                        }
                        if (maxX == 0 || maxX < tempRenderer[i].bounds.center.x) {
                            maxBool = true;
                            maxX = tempRenderer[i].bounds.center.x;
                        }
                        if (minBool != maxBool) {
                            if (width == 0 || width > maxX - minX) {
                                width = maxX - minX;
                            }
                        }
                    }
                   
                    mOffset = (maxX - minX + width) / 2;
                }
                xPos -= mOffset;
            } 
            // The two-argument Vector3 sets z to 0.
            transform.position = new Vector3(xPos, transform.position.y);
        }
	}
}
