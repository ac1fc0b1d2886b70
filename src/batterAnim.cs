using UnityEngine;

public class batterAnim : MonoBehaviour {

	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Space))
		{
		
		}

	
	}
}
