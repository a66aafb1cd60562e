using UnityEngine;
using UnityEngine.UI;
using System.Collections;

// Shows an emoticon over a seat for 3 s; the Image is on this object.
public class EmoticonView : MonoBehaviour {
	public Sprite[] emoticons;

	public void Show(int index) {
		if(index < 0 || index >= emoticons.Length) return;
		gameObject.SetActive(true);
		GetComponent<Image>().sprite = emoticons[index];
		StopAllCoroutines();
		StartCoroutine(hideJob());
	}

	private IEnumerator hideJob() {
		yield return new WaitForSeconds(3f);
		gameObject.SetActive(false);
	}
}
