using UnityEngine;

// The card slots of a seat: one child per card.
public class HandPosition : MonoBehaviour {
	public Transform get(int index) {
		return transform.GetChild(index);
	}
}
