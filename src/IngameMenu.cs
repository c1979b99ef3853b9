/*
 * Pauses the game on Escape by stopping time, showing a paused label and activating SecMenu.
 */
using UnityEngine;

public class IngameMenu : MonoBehaviour {
	public GameObject SecMenu;
	public UILabel PausedLabel;
	
	private void OnStart() {
		SecMenu = GameObject.Find("SecondaryMenu");
	}

	/// <summary>
	/// On Esc pressed
	/// </summary>
	private void OnGUI () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Time.timeScale = 0.0f;
			PausedLabel.text = "GAME IS PAUSED";
			SecMenu.SetActive(true);
		}
	}
}
