/*
 * Every six seconds, starting at once, plays the Throw animation from its beginning, spawns the
 * prefab at a fixed point and switches back to Idle one second later.
 */
using UnityEngine;
using System.Collections;

public class SpawnBall : MonoBehaviour {

	public GameObject prefabs;

	// Use this for initialization
	void Start () {

		InvokeRepeating("SpawnPrefab", 0f, 6);	
	}
	
	void SpawnPrefab()
	{

		GetComponent<Animator>().Play("Throw", -1, 0f);
		Instantiate(prefabs, new Vector3(0f, 1.66f, 10.31f), Quaternion.identity);
		StartCoroutine ("PlayIdle");

	}

	IEnumerator PlayIdle()
	{

		yield return new WaitForSeconds(1);
		GetComponent<Animator>().Play("Idle", -1, 0f);
	}

}
