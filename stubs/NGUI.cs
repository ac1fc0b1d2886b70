// Stand-in for the NGUI interface kit: a label's text and the helper that shows or hides an
// object. Nothing is drawn; the example host prints the labels.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}
