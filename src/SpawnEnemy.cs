using UnityEngine;
using System.Collections;

public class SpawnEnemy : MonoBehaviour {

	// public variables
	public GameObject[] Enemy;
	public float SpawnTime = 1.50f;
	public int SpawnLimit = 8;

	// private variables
	private float lastSpawn;
	private EnemyAI AI;
	private IngameTimer ingameTimer;

	/// <summary>
	/// Enemies spawn handler
	/// </summary>
	/// <returns>The spawn enemy.</returns>
	private IEnumerator Spawn () {

		// spawn only while fewer than three times the spawn limit of enemies exist
		if (GameObject.FindGameObjectsWithTag("Enemy").Length < SpawnLimit * 3) {

			// spawn a random enemy at the spawner's position
			GameObject ship = Instantiate(Enemy[Random.Range(0, Enemy.Length)], transform.position,
				transform.rotation);

			// set the AI type
			AI = ship.GetComponent <EnemyAI>();

			// if player is not dead yet, chases player
			if (GameObject.FindGameObjectWithTag("Player")) {
				// Target is set right after Instantiate, before the new enemy's Start runs.
				AI.Target = GameObject.FindGameObjectWithTag("Player").transform;
			}
		}
		// return randomized wait value between 0.05f and 0.5f
		yield return new WaitForSeconds(Random.Range(0.05f, 0.5f));
	}

	/// <summary>
	/// Check for Ingame Timer
	/// </summary>
	private void Start () {
		// Requires a scene object named "Timer" that carries an IngameTimer.
		ingameTimer = GameObject.Find("Timer").GetComponent <IngameTimer>();
	}

	/// <summary>
	/// Spawns enemies on a timed basis
	/// </summary>
	private void Update () {
		// check time
		if (Time.timeSinceLevelLoad > lastSpawn + SpawnTime) {
			// spawn the enemy then
			StartCoroutine(Spawn());
			// Spawns are spaced by SpawnTime, e.g. every 1.5 s. The random wait inside Spawn only
			// delays the coroutine's end, not the next spawn.
			lastSpawn = Time.timeSinceLevelLoad;
		}
	}
}
