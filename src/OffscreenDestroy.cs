using UnityEngine;

public class OffscreenDestroy : MonoBehaviour {

	public float DestroyTime = 0.50f;

	/// <summary>
	/// Offscreen destroy time
	/// </summary>
	private void OnBecameInvisible () {
		// Removes the parent object, so this script must sit on a child. Removal follows after
		// DestroyTime seconds.
		Destroy(transform.parent.gameObject, DestroyTime);
	}
}
