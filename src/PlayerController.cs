/*
 * Drives the player ship: each frame it reads input, glides toward the cursor while the right
 * mouse button is held, turns to face the cursor and fires while the left button is held. Shoot
 * spends energyLevel and Update refills it only while not firing, so both share that value and the
 * lastShot and lastEnergyShot timestamps. OnGUI mirrors energyLevel onto the bar. Any collision
 * resets energy and score and replaces the ship with an effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public GameObject[] WeaponPrefab;
    public Transform WeaponPosition;

    //energy
    public UIProgressBar EnergyBar;

    //time
    public float ReloadTime = 0.25f;
    public float EnergyReloadTime = 0.75f;
    public float EnergyValuePerTime = 1;
    public float EnergyCost = 1;

    public float PlayerSpeed = 5f;

    public GameObject DestroyEffect;

    public AudioSource AudioSource;

    private float hAxis;
    private float vAxis;
    private float jump;

    private Rigidbody2D rigid2D;
    private float lastShot;
    private float lastEnergyShot;

    private bool isGrounded = true;
    internal float energyLevel = 100;
    private bool isShooting;

    private int weaponIndex;

    private ScoreController scoreController;

    internal IEnumerator Shoot()
    {
        // Fires only when more than ReloadTime seconds have passed since the last shot and energy
        // is above zero, so holding the button fires at most once per ReloadTime.
        if (Time.timeSinceLevelLoad > lastShot + ReloadTime
            && energyLevel > 0)
        {
            // The modulo cycles through the prefabs as Q raises weaponIndex; with 3 prefabs, index
            // 4 picks prefab 1.
            Instantiate(WeaponPrefab[weaponIndex % WeaponPrefab.Length],
                WeaponPosition.position,
                WeaponPosition.rotation);

            lastShot = Time.timeSinceLevelLoad;

            AudioSource.Play();

            // The check only needs energy above zero, so energy can dip below zero, for example
            // 0.5 minus a cost of 1 gives -0.5.
            energyLevel -= EnergyCost;
        }

        yield return 0;
    }

    private IEnumerator Destroy(Collision2D c)
    {
        var explosion= Instantiate(DestroyEffect, transform.position, transform.rotation);
        Destroy(explosion, 0.75f);
        Destroy(this.gameObject);

        yield return 0;
    }

	// Use this for initialization
	void Start ()
    {
        rigid2D = this.GetComponent<Rigidbody2D>();
        AudioSource = this.GetComponent<AudioSource>();
        scoreController = FindObjectOfType<ScoreController>();
        Cursor.visible = true;
	}
	
	// Update is called once per frame
	void Update ()
    {
        //Axis
        hAxis = Input.GetAxis("Horizontal");
        vAxis = Input.GetAxis("Vertical");
        jump = Input.GetAxis("Jump");


        //mouse move
        var Direction = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        //keyboard event
        if (Input.GetKeyDown(KeyCode.Q))
        {
            weaponIndex++;
        }

        //mouse move event
        if (Input.GetMouseButton(1) == true)
        {
            // Each frame covers the fraction PlayerSpeed * deltaTime of the remaining gap, for
            // example 5 * 0.02 = 0.1, so the ship slows as it nears the cursor.
            transform.position =
                Vector2.Lerp(transform.position, Direction, PlayerSpeed * Time.deltaTime);
        }

        //mouse fire event
        if (Input.GetMouseButton(0))
        {
            StartCoroutine(Shoot());
            isShooting = true;
        }
        else
        {
            isShooting = false;
        }

        //rotate towards the mouse
        Direction = Direction - transform.position;
        // Atan2 turns the offset into degrees about the z axis, so a cursor straight above gives
        // 90 and the local x axis points at it.
        float angle = Mathf.Atan2(Direction.y, Direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);

        //energy update
        if (Time.timeSinceLevelLoad > lastEnergyShot + EnergyReloadTime
            && isShooting == false 
            && energyLevel < 100)
        {
            energyLevel += EnergyValuePerTime;
            lastEnergyShot = Time.timeSinceLevelLoad;
        }
    }

    void OnGUI()
    {
        // Maps energy onto the bar's 0 to 1 range, taking 100 as full.
        EnergyBar.value = energyLevel / 100;
    }

    void OnCollisionEnter2D(Collision2D c)
    {
        // Reacts to every collision, whatever the other object is.
        energyLevel = 0;
        scoreController.Score = 0;
        StartCoroutine(Destroy(c));
    }
}
