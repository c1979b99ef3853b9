using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuScript : MonoBehaviour {

	// menu views
	public GameObject MainMenu;
	public GameObject SettingsMenu;
	public GameObject LevelMenu;

	// settings checkboxes
	public UIToggle FullScreenCheckbox;
	public UIToggle VsyncCheckbox;

	// settings popups
	public UIPopupList ResolutionPopup;
	public UIPopupList QualityPopup;

	/// <summary>
	/// Check and Load Settings
	/// </summary>
	private void Start() {
		// Time scale carries across loads and may arrive here still at 0.
		Time.timeScale = 1.0f;
		ListAvailableResolutions();
		LoadSettings();
	}

	/// <summary>
	/// Check PlayerPrefs for settings
	/// </summary>
	public void LoadSettings() {
		// fullscreen
		if (PlayerPrefs.GetString("Fullscreen").Contains("true")) {
			// A missing key reads as not "true", so fullscreen defaults to off.
			FullScreenCheckbox.value = true;
		}
		else {
			FullScreenCheckbox.value = false;
		}

		// vsync
		if (PlayerPrefs.GetString("VSync").Contains("true")) {
			VsyncCheckbox.value = true;
		}
		else {
			VsyncCheckbox.value = false;
		}

		// resolution
		string[] res = PlayerPrefs.GetString("Resolution").Split(
			new char[] {'x'});
		int width, height;
		// The saved value has the form "WIDTHxHEIGHT", e.g. "1920x1080". A missing or malformed
		// value leaves the resolution unchanged.
		if (res.Length == 2 && int.TryParse(res[0], out width) && int.TryParse(res[1], out height)) {
			Screen.SetResolution(width, height,
				FullScreenCheckbox.value);
		}

		// vsync count
		QualitySettings.vSyncCount = VsyncCheckbox.value ? 1 : 0;

		// quality level, saved by SetQuality
		int quality;
		if (int.TryParse(PlayerPrefs.GetString("Quality"), out quality)) {
			QualitySettings.SetQualityLevel(quality);
		}
	}

	/// <summary>
	/// Gets checkbox value to set Fullscreen
	/// </summary>
	public void SetFullscreen() {
		// Saved as the strings "true" or "false", which LoadSettings reads back with Contains.
		if (FullScreenCheckbox.value) {
			Screen.fullScreen = true;
			PlayerPrefs.SetString("Fullscreen", "true");
		}
		else {
			Screen.fullScreen = false;
			PlayerPrefs.SetString("Fullscreen", "false");
		}
		// save to PlayerPrefs
		PlayerPrefs.Save();
	}

	/// <summary>
	/// List available resolutions
	/// </summary>
	public void ListAvailableResolutions() {
		for (int x = 0; x < Screen.resolutions.Length; x++) {
			// Uses the same "WIDTHxHEIGHT" form that SetResolution and LoadSettings split on 'x'.
			ResolutionPopup.AddItem(Screen.resolutions[x].width +
				"x" + Screen.resolutions[x].height);
		}
	}

	/// <summary>
	/// Set resolution from popup
	/// </summary>
	public void SetResolution() {
		string[] res = ResolutionPopup.value.Split(new char[] {'x'});
		// Expects the popup value in the form built by ListAvailableResolutions.
		Screen.SetResolution(int.Parse(res[0]), int.Parse(res[1]), FullScreenCheckbox.value);
		// save to PlayerPrefs
		PlayerPrefs.SetString("Resolution", ResolutionPopup.value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Set Quality level from popup
	/// </summary>
	public void SetQuality() {
		// Quality popup items must be numeric quality level indices.
		QualitySettings.SetQualityLevel(int.Parse(QualityPopup.value));
		// save to PlayerPrefs
		PlayerPrefs.SetString("Quality", QualityPopup.value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Set vsync by changing vSyncCount
	/// </summary>
	public void SetVsync() {
		if (VsyncCheckbox.value) {
			// 1 waits for every vertical blank and 0 turns vsync off; LoadSettings applies the
			// same mapping.
			QualitySettings.vSyncCount = 1;
			PlayerPrefs.SetString("VSync", "true");
		}
		else {
			QualitySettings.vSyncCount = 0;
			PlayerPrefs.SetString("VSync", "false");
		}
		// save to PlayerPrefs
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Play button handler
	/// </summary>
	public void PlaySurvival () {
		// Build index 1 is the first stage, where ScoreController resets the score to 0.
		SceneManager.LoadSceneAsync(1);
	}

	/// <summary>
	/// Swithes to the level menu (menu scene only)
	/// </summary>
	public void Play() {
		MainMenu.SetActive(false);
		LevelMenu.SetActive(true);
	}

	/// <summary>
	/// Switch to settings menu (menu scene only)
	/// </summary>
	public void ShowSettings () {
		MainMenu.SetActive(false);
		SettingsMenu.SetActive(true);
	}

	/// <summary>
	/// Back to main menu (menu scene only)
	/// </summary>
	public void ShowMainMenu () {
		SettingsMenu.SetActive(false);
		LevelMenu.SetActive(false);
		MainMenu.SetActive(true);
	}

	/// <summary>
	/// Exiting the game
	/// </summary>
	public void Exit () {
		Application.Quit();
	}
}
