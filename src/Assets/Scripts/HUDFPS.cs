using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour {

	public float updateInterval = 0.5f;
 
    private float accum;
    private int frames;
    private float timeleft;
 
    // Use this for initialization
    void Start() {
	    // Also caps the frame rate at 60.
	    Application.targetFrameRate = 60;
        timeleft = updateInterval;
    }
 
    // Update is called once per frame
    void Update()
    {        
        timeleft -= Time.deltaTime;
        // Sums the rate of each frame, scaled by timeScale. The shown value is the mean of those
        // rates, so frames at timeScale 0 count as 0 FPS.
        accum += Time.timeScale/Time.deltaTime;
        frames++;
 
        // Interval ended - update GUI text and start new interval
        if( timeleft <= 0.0 )
        {
            float fps = accum/frames;
            string format = System.String.Format("{0:F2} FPS",fps);
        
            // Needs an object named "UI Debug" with a Text component, looked up once per interval.
            GameObject.Find("UI Debug").GetComponent<Text>().text = format;
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
