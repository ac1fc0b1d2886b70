using UnityEngine;
using System.Collections;

public class Keeper : MonoBehaviour {

	public GameObject ballObj;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// A ball reaching the keeper is removed here.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Ball")
		{
			Destroy (other.gameObject);
			LoadAfterSecond ();

		}
	}

	IEnumerator LoadAfterSecond()
	{
		yield return new WaitForSeconds(0.1f);

	}

}
