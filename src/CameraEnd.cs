using UnityEngine;
using System.Collections;

public class CameraEnd : MonoBehaviour {

	public GameObject SecondaryMenu;

	/// <summary>
	/// Deletes all the enemies currently on the scene
	/// </summary>
	/// <returns>The all.</returns>
	private IEnumerator DestroyAll () {
		yield return new WaitForSeconds(2.0f);
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		for (int i = 0; i < enemies.Length; i++) {
			// Enemies go about 2.5 s after the player is lost, before the 3 s pause freezes time.
			Destroy(enemies[i], 0.5f);
		}
		yield return 0;
	}

	private IEnumerator Pause() {
		yield return new WaitForSeconds(3.0f);
		Time.timeScale = 0.0f;
		SecondaryMenu.SetActive(true);
	}

	/// <summary>
	/// Default timeScale level
	/// </summary>
	private void Start() {
		// Time scale carries across loads, so a stage starts unpaused here.
		Time.timeScale = 1.0f;
	}
	
	private void Update() {
		// Once the player object is gone, both coroutines are started again on every frame.
		if (!GameObject.FindGameObjectWithTag("Player")) {
			StartCoroutine(DestroyAll());
			StartCoroutine(Pause());
		}
	}
}
