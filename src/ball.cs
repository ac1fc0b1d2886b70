/*
 * Drives one spawned ball. It starts moving along z at ballSpeed, finds the tagged GameController
 * and reports outcomes by trigger tag: Keeper sends 99, Ground2 sends 1 and Ground4 sends 4, and
 * each of these destroys the ball. Pitch makes it bounce. Passing a Hittable trigger arms a swing,
 * and pressing Fire1 while armed launches the ball at a random velocity. A ball still alive after
 * 15 seconds is destroyed.
 */
using UnityEngine;
using System.Collections;

public class ball : MonoBehaviour {


	public float ballSpeed;
	public float bounceSpeed;
	public float hitSpeed;
	public int hittable;

	private GameController gameController;

	public UILabel myFLable ;
	// Use this for initialization
	void Start () {


		GetComponent<Rigidbody>().velocity = new Vector3(0, 0, ballSpeed);
		StartCoroutine("KillAfterSeconds" );
		
		GameObject gameControllerObj = GameObject.FindWithTag("GameController");
		if(gameControllerObj != null)
		{
			gameController = gameControllerObj.GetComponent<GameController>();
		}
		if(gameController == null)
		{
			Debug.Log("Cannot find 'GameController' script");
		}

		hittable = 0;

	}
	
	// Update is called once per frame
	void Update () {
	
		// After a swing, unHittable sets hittable back to 0 after 0.1 s; the launch draws x from
		// -15..15, y from 5..15 and z from 15..40.
		if(Input.GetButtonDown("Fire1") && hittable == 1)
		{
			GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-15f, 15f), Random.Range(5f, 15f), Random.Range(15f, 40f));
			StartCoroutine("unHittable" );

		}

		if(Input.GetButtonUp("Fire1"))
		{


		}

	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Keeper")
		{
			gameController.AddScore(99);
			Destroy (gameObject);
		}else if(other.tag == "Hittable")
		{
			hittable = 1;

		}else if(other.tag == "Ground2")
		{
			gameController.AddScore(1);
			Destroy (gameObject);

		}else if(other.tag == "Ground4")
		{
			gameController.AddScore(4);
			Destroy (gameObject);

		}else if(other.tag == "Pitch")
		{
			// The bounce fixes y at 5, picks x from -2..2 and replaces z with bounceSpeed.
			GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-2f, 2f), 5, bounceSpeed);


		}




	}



	IEnumerator KillAfterSeconds()
	{
		yield return new WaitForSeconds(15);
		Destroy (gameObject);

	}

	IEnumerator unHittable()
	{
		yield return new WaitForSeconds(0.1f);
		hittable = 0;

	}

	IEnumerator FlashReset()
	{
		
		yield return new WaitForSeconds(2);
		myFLable.text = string.Empty;
	}


}
