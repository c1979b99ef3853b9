/*
 * Drives a 2D enemy that patrols until the Player enters its trigger circle, then closes in to
 * StopDistance while keeping apart from nearby enemies. Start sets the CircleCollider2D radius to
 * DetectionRadius and finds the object named Player. While the player overlaps the circle,
 * OnTriggerStay2D sets isDetected and calls AIMove each physics step, and OnTriggerExit2D clears
 * isDetected. FixedUpdate patrols only while isDetected is false.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
public class EnemyController : MonoBehaviour {
	
	// public variables
	public float StopDistance;						// minimum range from player
	public float MovingSpeed = 2.0f;				// movement speed
	public float RotatingSpeed = 0.15f;				// rotation speed
	public float MinEnemyDistance = 3.0f;			// min distance from other enemies
	public float DetectionRadius = 15.0f;			// detection radius

	// private variables
	private Transform Target;
	private Rigidbody2D rigid2D;
	private CircleCollider2D circle2D;
	private bool isDetected;
	private Vector3 direction;
	private Vector3 eDirection;
	private float distance;
	private float eDistance;
	private float angle;
	private float rotationZ = 180.0f;
	
	/// <summary>
	/// Values for AI
	/// </summary>
	public void AIMove() {

		// Without a target there is nothing to chase.
		if (!Target) {
			return;
		}

		// get the distance and angle in respect to the player
		distance = Vector2.Distance(transform.position, Target.transform.position);
		angle = Quaternion.Angle(transform.rotation, Target.transform.rotation);
		direction = (transform.position - Target.transform.position).normalized;

		// move towards the player if distance from player is bigger than the min. Otherwise just rotate
		if (distance > StopDistance) {																	
			transform.position -= new Vector3(direction.x, direction.y, 0.0f) * MovingSpeed * Time.deltaTime;
		}
		else if (distance <= StopDistance - 0.5f) {
			// Backing off starts only 0.5 inside StopDistance. With StopDistance 5, the enemy
			// approaches above 5, retreats below 4.5 and holds its position in between, so it does
			// not flip direction every step.
			transform.position += new Vector3(direction.x, direction.y, 0.0f) * MovingSpeed * Time.deltaTime;
		}
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.FromToRotation(
			Vector2.left, direction), MovingSpeed * Time.deltaTime);
	}

	/// <summary>
	/// Keep distance from other enemies
	/// </summary>
	/// <returns>The keep distance.</returns>
	/// <param name="c">C.</param>
	private IEnumerator EnemiesKeepDistance(Collider2D c) {
		eDistance = Vector2.Distance(transform.position, c.gameObject.transform.position);
		eDirection = (transform.position - c.gameObject.transform.position).normalized;

		// Pushes the enemy away from the other one at a quarter of MovingSpeed, and only while the
		// two are within MinEnemyDistance.
		if (eDistance <= MinEnemyDistance) {
			transform.position += new Vector3(
				eDirection.x * 0.25f, eDirection.y * 0.25f, 0.0f) *
				MovingSpeed * Time.deltaTime;
		}
		yield return 0;
	}

	private void OnTriggerStay2D(Collider2D c) {
		// Contains matches any tag that includes "Player" as a substring, not only that exact tag.
		if (c.gameObject.tag.Contains("Player")) {
			isDetected = true;
			AIMove();
		}
		else if (c.gameObject.tag.Contains("Enemy")) {
			StartCoroutine(EnemiesKeepDistance(c));
		}
	}

	private void OnTriggerExit2D(Collider2D c) {
		if (c.gameObject.tag.Contains("Player")) {
			isDetected = false;
		}
	}

	private void Start () {
		rigid2D = gameObject.GetComponent <Rigidbody2D>();
		circle2D = gameObject.GetComponent <CircleCollider2D>();
		// The trigger circle serves as the detection range, so the player is seen only within
		// DetectionRadius.
		circle2D.radius = DetectionRadius;
		Target = GameObject.Find("Player").transform;
	}
	
	private void FixedUpdate () {
		if (!isDetected) {
			Quaternion toQuaternion = Quaternion.Slerp(transform.rotation, new Quaternion(0.0f, 0.0f, rotationZ, 0.0f),
				RotatingSpeed * Time.deltaTime);

			// While the Slerp still changes the rotation, the enemy only turns. Once the rotation
			// has settled, it moves along its local x axis at MovingSpeed.
			if (transform.rotation != toQuaternion) {
				transform.rotation = toQuaternion;
				transform.position = new Vector3(transform.position.x, transform.position.y, 0.0f);
			}
			else {
				transform.Translate(new Vector3(MovingSpeed, 0.0f, 0.0f) * Time.deltaTime);
				transform.position = new Vector3(transform.position.x, transform.position.y, 0.0f);
			}
		}
		// Clearing the x and y angles keeps the enemy flat in the 2D plane whatever the rotations
		// produced. This runs whether or not the player is detected.
		transform.eulerAngles = new Vector3(0.0f, 0.0f, transform.eulerAngles.z);
	}
}
