/*
 * Handles the pause menu buttons. Resume hides the menu and restarts time, while restart and quit
 * load a scene by build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SecondaryMenu : MonoBehaviour {

	// public variables
	public GameObject SecMenu;
	public UILabel PausedLabel;

	private void Start() {
		SecMenu = GameObject.Find("SecondaryMenu");
	}

	public void Resume() {
		SecMenu.SetActive(false);
		PausedLabel.text = "SURVIVAL MODE";
		Time.timeScale = 1.0f;
	}

	public void RestartLevel() {
		// timeScale is global and the pause leaves it at 0, so it is restored before loading.
		Time.timeScale = 1.0f;
		int currentScene = SceneManager.GetActiveScene().buildIndex;
		SceneManager.LoadSceneAsync(currentScene);
	}

	public void QuitToMenu() {
		Time.timeScale = 1.0f;
		SceneManager.LoadSceneAsync(0);
	}
}
