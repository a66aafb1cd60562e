/*
 * Fills the attached Text from Lang using stringKey each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizer : MonoBehaviour
{
	public string stringKey;

	void OnEnable ()
	{
		GetComponent<Text> ().text = Lang.Instance.getValue (stringKey);
	}
}
