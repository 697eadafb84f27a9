using UnityEngine;

/// <summary>
/// Quit only opens the confirmation submenu; the app itself closes in
/// SettingsController.ReallyQuit.
/// </summary>
public class AppleTVControl : MonoBehaviour {
	
	public void LoadMainMenu()
	{
	}
	
	public void LoadSettingsMenu()
	{
	}
	
	public void LoadAboutMenu()
	{
	}
	
	public void LoadSoundMenu()
	{
	}
	
	public void LoadCreditsMenu()
	{
	}
	
	public void LoadPrivacyMenu()
	{
	}

	public void SetupStore()
	{
	}

	public void LoadStoreConfirm()
	{
	}	

	public void LoadWrap()
	{
	}

	public void LoadPause()
	{
	}
	
	public void Cleanup()
	{
	}
	
	public void Quit()
	{
		// we need a quit menu so that it's quit can't be accidentally triggered by the gesture
		GameObject.Find("Settings Canvas").GetComponent<SettingsController>().OpenSubMenu("reallyquit");
	}
}
