using UnityEngine;

/// <summary>
/// The opening and closing animation of a popup; Off calls offDelegate when the closing ends.
/// </summary>
public abstract class PopupEffAni : MonoBehaviour {
	public GameObject animationTarget;
	public abstract void On();
	public abstract void Off(UnityEngine.Events.UnityAction offDelegate);
	public void Off() { Off(null); }
}
