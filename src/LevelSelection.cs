/*
 * Button handlers that each load a scene asynchronously by build index, with Level1 through
 * Level10 mapping to indices 1 through 10. Index 0 is left for the scene that
 * SecondaryMenu.QuitToMenu loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelection : MonoBehaviour {

	public void Level1() {
		SceneManager.LoadSceneAsync(1);
	}

	public void Level2() {
		SceneManager.LoadSceneAsync(2);
	}

	public void Level3() {
		SceneManager.LoadSceneAsync(3);
	}

	public void Level4() {
		SceneManager.LoadSceneAsync(4);
	}

	public void Level5() {
		SceneManager.LoadSceneAsync(5);
	}

	public void Level6() {
		SceneManager.LoadSceneAsync(6);
	}

	public void Level7() {
		SceneManager.LoadSceneAsync(7);
	}

	public void Level8() {
		SceneManager.LoadSceneAsync(8);
	}

	public void Level9() {
		SceneManager.LoadSceneAsync(9);
	}

	public void Level10() {
		SceneManager.LoadSceneAsync(10);
	}
}
