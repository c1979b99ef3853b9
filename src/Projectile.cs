/*
 * Moves a fired shot forward under constant force, removes it after TTL seconds, and on hitting an
 * object whose tag contains "Enemy" spawns two effects, removes shot and target, and adds 100
 * points.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Projectile : MonoBehaviour
{
	public float Speed = 10f;
	public float TTL = 3.5f;
	public GameObject Explosion;
    public GameObject AdditionalExplosion;

	private Rigidbody2D rigid2D;

    private ScoreController sController;

	// Use this for initialization
	void Start ()
	{
		rigid2D = GetComponent<Rigidbody2D>();
        sController = FindObjectOfType<ScoreController>();

	}

	// Update is called once per frame
	void Update ()
	{
		Destroy(this.gameObject, TTL);
	}

	void FixedUpdate()
	{
		// Pushing along local x each physics step keeps the shot speeding up in the direction it
		// was spawned facing.
		rigid2D.AddRelativeForce(new Vector2(Speed, 0.0f));
	}

	void OnCollisionEnter2D(Collision2D c)
	{
	    if (c.gameObject.tag.Contains("Enemy"))
	        {
	            var explosion = Instantiate(Explosion, transform.position, transform.rotation);
	            var additionalExplosion = Instantiate(AdditionalExplosion, transform.position, transform.rotation);
	            Destroy(this.gameObject);
	            Destroy(explosion, 3);
	            Destroy(additionalExplosion, 3);
	            // Removes the hit collider's parent, so the tagged collider is expected to sit
	            // under a parent object.
	            Destroy(c.transform.parent.gameObject, 0.05f);

	            sController.Score += 100;
	        }
	}
}
