using UnityEngine;

// Sits on "DBCommunicator" in the Game scene; the seats look it up, nothing calls a member.
public class DBComm : MonoBehaviour {
}
