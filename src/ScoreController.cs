using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class ScoreController : MonoBehaviour {
	
	public UILabel ScoreLabel;

	internal int Score;

	/// <summary>
	/// Keep Score if next level is played
	/// </summary>
	/// <returns>The control.</returns>
	private IEnumerator ScoreControl() {
		// if on the first level, score needs to be 0
		if (SceneManager.GetActiveScene().buildIndex <= 1) {
			// Build index 1 or lower starts from zero. Later stages pick up the value last saved
			// by OnGUI.
			Score = 0;
			PlayerPrefs.SetInt("Score", Score);
		}
		// otherwise load the score from PlayerPrefs in the next level
		else {
			Score = PlayerPrefs.GetInt("Score", Score);
		}
		yield return 0.1f;
	}

	private void Start() {
		StartCoroutine(ScoreControl());
	}

	/// <summary>
	/// Shows Score Label on the upper right corner in every level
	/// </summary>
	private void OnGUI() {
		ScoreLabel.text = "Score: " + Score;
		// Saved on every OnGUI call so the score is in PlayerPrefs when the next stage loads.
		PlayerPrefs.SetInt("Score", Score);
	}
}
