/*
 * Sends each log message other than a warning to a remote HTTP endpoint as a form. The form
 * carries the level, message, stack trace, project and device model.
 */
using UnityEngine;

public class LogOutputHandler : MonoBehaviour {

	private string level = string.Empty;
	
	void Awake() {
		Application.RegisterLogCallback(HandleLog);
	}
	
	public void HandleLog(string logString, string stackTrace, LogType type) {
		level = type.ToString();
		WWWForm form = new WWWForm();
		form.AddField("LEVEL", level);		
		// Warnings return before any request is made.
		if (level == "Warning"){
			return;
		}
		form.AddField("Message", logString);
		form.AddField("Stack_Trace", stackTrace);
		form.AddField("Project", "Narwhal");
		form.AddField("Device_Model", SystemInfo.deviceModel);
	    WWW w = new WWW("http://logs-01.loggly.com/inputs/YOUR_LOGGLY_TOKEN/tag/Unity3D/", form);
	}
}
