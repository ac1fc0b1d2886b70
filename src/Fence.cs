/*
 * Awards points when a ball enters this object's trigger: it finds the tagged game controller once
 * at start, then adds its score value and removes the ball.
 */
using UnityEngine;

public class Fence : MonoBehaviour
{
	public int scoreValue;
	private GameController gameController;

	// Use this for initialization
	void Start ()
	{
				GameObject gameControllerObject = GameObject.FindWithTag ("GameController");
				if (gameControllerObject != null)
				{
						gameController = gameControllerObject.GetComponent <GameController>();
				}
				if (gameController == null)
				{
						Debug.Log ("Cannot find 'GameController' script");
				}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnTriggerEnter (Collider other) 
	{
				// Only objects tagged Ball count, and the ball is destroyed after scoring so it
				// cannot score here again.
				if (other.tag == "Ball")
				{
						gameController.AddScore (scoreValue);
						Destroy (other.gameObject);
				}
	}
}
