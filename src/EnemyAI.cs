/*
 * Moves an enemy straight toward the object tagged Player and turns it to face along that line,
 * one step per physics update. Start picks up the Player as the target only when none was assigned
 * beforehand. FixedUpdate then starts a coroutine that makes a single movement and rotation step.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI : MonoBehaviour {

	// public variables
	internal Transform Target;
	/// <summary>
	/// Chooses which local axis is turned toward the direction pointing away from the target, so
	/// sprites drawn facing either way can be handled.
	/// </summary>
	public enum TravelDiretion { Left, Right } public TravelDiretion travelDirection = TravelDiretion.Right;
	public float Speed = 1.0f;

	// private variables
	private Vector3 direction;
	private IngameTimer timer;

	private void Start () {
		if (Target == null && GameObject.FindGameObjectWithTag("Player")) {
			Target = GameObject.FindGameObjectWithTag("Player").transform;
		}
		timer = Object.FindObjectOfType<IngameTimer>();
	}

	private IEnumerator applyAIType() {

		// With no target, either because none was found or because the player is gone, the step
		// does nothing.
		if (!Target ) {
			yield break;
		}

		// Points from the target to this enemy, so subtracting it moves the enemy toward the
		// target. The z part is dropped so the enemy stays in the 2D plane.
		direction = (transform.position - Target.transform.position).normalized;

		transform.position -= new Vector3(direction.x, direction.y, 0.0f) * Speed * Time.deltaTime;

		if (travelDirection == TravelDiretion.Right) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.FromToRotation(Vector2.left, direction), 3.0f * Speed * Time.deltaTime);
		}
		else {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.FromToRotation(Vector2.right, direction), 3.0f * Speed * Time.deltaTime);
		}
		yield return new WaitForSeconds(0.05f);
	}

	void FixedUpdate () {
		StartCoroutine(applyAIType());
	}
}
