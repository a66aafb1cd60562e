/*
 * Tab switching that turns off every view in m_view and then turns on the selected one, even if it
 * is not in the list.
 */
using UnityEngine;

public class UI_ToggleGroup : MonoBehaviour {

	public GameObject[] m_view;
	
	public void onValueChange(GameObject select){
		foreach(GameObject go in m_view){
			go.SetActive(false);
		}
		select.SetActive(true);
	}
}
