using UnityEngine;

/// <summary>
/// Shows its "Spinner" child from the first On to the matching last Off.
/// </summary>
public class WaitSpinner : MonoBehaviour
{
	private GameObject spinner;
	private int count = 0;

	void Awake()
	{
		spinner = new GameObject("Spinner");
		spinner.transform.SetParent(transform, false);
		spinner.SetActive(false);
	}

	public void On()
	{
		count++;
		spinner.SetActive(true);
	}

	public void Off()
	{
		if (count > 0)
			count--;
		spinner.SetActive(count > 0);
	}
}
