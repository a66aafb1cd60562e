/*
 * Slides a panel's RectTransform vertically into view when the object is enabled, and back out
 * when Close is called, stepping Helper.Easer.cubicOut once per frame over timeLength seconds.
 * OnEnable measures the Canvas height and sets the travel distance that both coroutines use. Close
 * reactivates the lobby Main panel before ScrollDown hides the owning UI_Panel. Both directions
 * reset the shared timeCounter to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Panel_Animation : MonoBehaviour
{
  public float timeLength;
  public UI_Panel panel;
  
  private bool isChage = false;
  private static float height;
  private RectTransform rect;

  private float timeCounter;
  private float moveAmout;

  void OnEnable()
  {
    height = GameObject.Find("Canvas").GetComponent<RectTransform>().rect.height;

    rect = GetComponent<RectTransform>();
    // Example: a 1920-high canvas and a 1000-high panel give 1920 + 460 = 2380, so the panel rises
    // from -1920 to 460.
    moveAmout = height + (height - rect.rect.height) / 2;

    if(rect != null)
    {
      timeCounter = 0;
      StartCoroutine(ScrollUp());
    }
  }

  public Image toggleImage;

  public void Close(bool change)
  {
    timeCounter = 0;
    isChage = change;
    if(toggleImage != null) toggleImage.gameObject.SetActive(false);

    GameManager.Instance.GetFrameworkLobby().GetPanel(Framework_Lobby.PanelMode.Main).gameObject.SetActive(true);
    StartCoroutine(ScrollDown());
  }

  IEnumerator ScrollUp()
  {
    while(timeCounter < timeLength)
    {
      timeCounter += Time.deltaTime;
      float move = Helper.Easer.cubicOut(timeCounter, -height, (moveAmout), timeLength);
      rect.localPosition = new Vector3(0, move, 0);
      yield return new WaitForEndOfFrame();
    }

    // The last step can carry timeCounter past timeLength, so the exact resting position moveAmout
    // - height is set here.
    rect.localPosition = new Vector3(0, moveAmout - height, 0);
    timeCounter = timeLength;

  }

  IEnumerator ScrollDown()
  {
    while(timeCounter < timeLength)
    {
      timeCounter += Time.deltaTime;
      float move = Helper.Easer.cubicOut(timeCounter, moveAmout - height ,-(moveAmout), timeLength);
      rect.localPosition = new Vector3(0, move, 0);
      yield return new WaitForEndOfFrame();
    }
    timeCounter = timeLength;
    // With change true the caller picks the next mode itself; otherwise the lobby returns to its
    // previous panel mode.
    if(!isChage) GameManager.Instance.GetFrameworkLobby().SetPanelPastMode();
    panel.SetVisible(false);
  }
}
