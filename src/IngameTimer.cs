using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class IngameTimer : MonoBehaviour {

	// label management
	public UILabel TimerLabel;
	public UILabel StageLabel;
	public UILabel EndLabel;

	// public variables
	public float TimeInSeconds = 120.0f;
	private float oneSecond = 1.0f;
	internal int stage;

	// private variables
	private float time;
	private float lastTick;

	/// <summary>
	/// Destroys all existing enemies
	/// </summary>
	/// <returns>The all.</returns>
	private IEnumerator DestroyAll () {
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		for (int i = 0; i < enemies.Length; i++) {
			Destroy(enemies[i], 0.01f);
		}
		yield return 0;
	}

	/// <summary>
	/// Start Timer with time of the Variable "TimeInSeconds"
	/// </summary>
	private void Start() {
		stage = SceneManager.GetActiveScene().buildIndex;
		time = TimeInSeconds;
	}

	/// <summary>
	/// Countdown function
	/// </summary>
	private void OnGUI () {
		// Runs on every OnGUI call while time stays at or below zero.
		if (time <= 0) {
			stage++;
			StartCoroutine(DestroyAll());
			StageLabel.enabled = true;

			// Only scenes below build index 10 advance. From index 10 on, the end label shows and
			// time freezes.
			if (SceneManager.GetActiveScene().buildIndex < 10) {
				// Stage starts as the current build index, so after the increment it is the next
				// scene; e.g. 3 loads 4.
				SceneManager.LoadSceneAsync(stage);
				time = TimeInSeconds;
			}
			else {
				EndLabel.GetComponent <UILabel>().enabled = true;
				Time.timeScale = 0.0f;
			}
		}

		// if a second has passed, subtract it from time
		if (Time.timeSinceLevelLoad > oneSecond + lastTick && time > 0) {
			time--;
			TimerLabel.text = "Time until next phase: " + time + " seconds";
			lastTick = Time.timeSinceLevelLoad;
		}
	}
}
