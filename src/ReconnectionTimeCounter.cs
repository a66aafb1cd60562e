/*
 * Global countdown: other code sets timeLeft, and while an enabled instance exists Update
 * subtracts unscaled frame time, keeping reconnectOk false until the value reaches zero and is
 * clamped there.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReconnectionTimeCounter : MonoBehaviour
{
  public static bool reconnectOk { get; private set;}

  public static float timeLeft {
    get { return _timeLeft; }
    set { _timeLeft = value; }
  }

  private static float _timeLeft;

  private void Awake()
  {
    reconnectOk = true;
  }

  // Update is called once per frame
  private void Update()
  {
    if (timeLeft > 0) {
      reconnectOk = false;
      timeLeft -= Time.unscaledDeltaTime;
    }
    if (timeLeft <= 0) {
      timeLeft = 0;
      reconnectOk = true;
    }
  }
}
