using UnityEngine;

/// <summary>
/// Watchdog of the room connection: the server sends KEEP_ALIVE every 5 s and every packet resets the
/// watch; 15 s without one while connected counts as a lost connection.
/// </summary>
public class NetKeeper : MonoBehaviour {
	public NetManager netManager;

	private float idle;

	public void OnKeepPacket() {
		idle = 0f;
	}

	void Update () {
		if(!netManager.is_connected()) {
			idle = 0f;
			return;
		}
		idle += Time.deltaTime;
		if(idle > 15f) {
			idle = 0f;
			Debug.Log("no packet for 15 s: connection lost");
			netManager.linkLost();
		}
	}
}
