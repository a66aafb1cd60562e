/*
 * Drives the lobby scene: it switches which lobby panel is visible, handles the Escape key and
 * keeps a jackpot figure updated on screen. Awake publishes the static instance and starts the
 * GameManager, and Start opens the Main panel and begins polling the jackpot every 20 seconds.
 * Each reply goes to JackpotUpdate, which restarts a coroutine that moves animJackpot toward
 * jackpot over 10 seconds. The panel code relies on m_panelList being indexed by the PanelMode
 * values, and on m_pastMode as the target of the back action.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Framework_Lobby : MonoBehaviour
{
    /// <summary>
    /// Each value is also an index into m_panelList, so the array must follow this order, with slot
    /// 0 belonging to None.
    /// </summary>
    public enum PanelMode
    {
        None,
        Main,
        UserInfo,
        Setting,
        Shop,
        NoticeList,
        Help,
        ChangeUserInfo,
    }

    public static Framework_Lobby instance;

    /// <summary>
    /// Starts as None, so the first SetPanelMode(Main) call is not skipped by the same-mode check.
    /// </summary>
    PanelMode m_currentMode;
    /// <summary>
    /// Target of the back action; only entering Main or UserInfo writes it, so Setting, Shop,
    /// NoticeList and Help return to whichever of those two was last shown.
    /// </summary>
    PanelMode m_pastMode;

    public UI_Panel[] m_panelList;

    public long jackpot;
    public long animJackpot;
    /// <summary>
    /// Makes the first jackpot reply appear at once instead of counting up from zero.
    /// </summary>
    bool JackpotNeedSet = true;
    Coroutine CJackpot;
    void Awake()
    {
        instance = this;
        GameManager.Instance.Init();
        GameManager.Instance.StartScene();
    }

    // Use this for initialization
    void Start()
    {
        SetPanelMode(PanelMode.Main);
        // Calls by method name at 0 s and every 20 s after that, so renaming CallJackpot stops the
        // polling without any compile error.
        InvokeRepeating("CallJackpot", 0, 20);
    }

    public void CallJackpot()
    {
        WebProtocolManager.Instance.JackpotMoney(JackpotUpdate);
    }
    
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes the newest popup first, then steps back one panel, and only on Main
            // asks whether to quit.
            if (UIManager.Instance.m_popupList.Count != 0)
            {
                UIManager.Instance.OffLastPopup();
            }
            else if (m_currentMode != PanelMode.Main)
            {
                SetPanelPastMode();
            }
            else
            {
                UIManager.Instance.MessageBox(Lang.Instance.getValue("QuitGame"), Lang.Instance.getValue("EXIT"), Lang.Instance.getValue("OK"), new NoArgumentDelegate(GameEnd), Lang.Instance.getValue("Cancel"), null);
            }
        }
        // GameManager's per-frame work runs only through this call.
        GameManager.Instance.Process(Time.deltaTime);
    }

    void GameEnd()
    {
        GameManager.Instance.QuitGameAfterAd();
    }

    public void SetPanelPastMode()
    {
        // Leaving UserInfo always goes to Main. From ChangeUserInfo, m_pastMode is still UserInfo,
        // so back shows UserInfo again and hides ChangeUserInfo.
        if (m_currentMode == PanelMode.UserInfo)
        {
            m_pastMode = PanelMode.Main;
        }

        SetPanelMode(m_pastMode);
    }

    public void SetPanelMode(PanelMode mode)
    {
        if (m_currentMode == mode)
            return;

        PanelMode pastmode = m_currentMode;
        m_currentMode = mode;

        // Closing the previous overlay panel by animation comes before the new panel is shown.
        if (pastmode == PanelMode.Setting)
        {
            Debug.Log("Setting Close");
            m_panelList[(int)PanelMode.Setting].GetComponent<Panel_Animation>().Close(true);
        }
        else if (pastmode == PanelMode.Shop)
        {
            Debug.Log("Shop Close");
            m_panelList[(int)PanelMode.Shop].GetComponent<Panel_Animation>().Close(true);
        }
        else if (pastmode == PanelMode.NoticeList)
        {
            Debug.Log("Notice Close");
            m_panelList[(int)PanelMode.NoticeList].GetComponent<Panel_Animation>().Close(true);
        }
        else if (pastmode == PanelMode.Help)
        {
            Debug.Log("Help Close");
            m_panelList[(int)PanelMode.Help].GetComponent<Panel_Animation>().Close(true);
        }


        if (mode == PanelMode.Main)
        {
            m_panelList[(int)PanelMode.Main].SetVisible(true);
            m_panelList[(int)PanelMode.UserInfo].SetVisible(false);
            m_pastMode = PanelMode.Main;

        }
        else if (mode == PanelMode.UserInfo)
        {
            m_panelList[(int)PanelMode.Main].SetVisible(false);
            m_panelList[(int)PanelMode.UserInfo].SetVisible(true);
            m_panelList[(int)PanelMode.ChangeUserInfo].SetVisible(false);
            m_pastMode = PanelMode.UserInfo;

        }
        else if (mode == PanelMode.Setting)
        {
            m_panelList[(int)PanelMode.Main].SetVisible(false);
            m_panelList[(int)PanelMode.Setting].SetVisible(true);

        }
        else if (mode == PanelMode.Shop)
        {
            m_panelList[(int)PanelMode.Main].SetVisible(false);
            m_panelList[(int)PanelMode.Shop].SetVisible(true);

        }
        else if (mode == PanelMode.NoticeList)
        {
            m_panelList[(int)PanelMode.Main].SetVisible(false);
            m_panelList[(int)PanelMode.NoticeList].SetVisible(true);

        }
        else if (mode == PanelMode.Help)
        {
            m_panelList[(int)PanelMode.Main].SetVisible(false);
            m_panelList[(int)PanelMode.Help].SetVisible(true);
        }
        else if (mode == PanelMode.ChangeUserInfo)
        {
            m_panelList[(int)PanelMode.UserInfo].SetVisible(false);
            m_panelList[(int)PanelMode.ChangeUserInfo].SetVisible(true);
        }

        UnityEngine.Debug.Log("Current Mode : " + m_currentMode);
    }

    public PanelMode GetCurrentMode()
    {
        return m_currentMode;
    }

    public void SetPastModeMain()
    {
        m_pastMode = PanelMode.Main;
    }
    public void JackpotUpdate(long jackpot)
    {
        // The count restarts from the previous target, not from the value on screen. For example,
        // with 1000 then 1600 arriving, it counts from 1000 even if the earlier animation had not
        // reached it.
        animJackpot = this.jackpot;
        this.jackpot = jackpot;
        if (CJackpot != null)
        {
            StopCoroutine(CJackpot);
        }
        CJackpot = StartCoroutine(jackpotValueUpJob());
    }
    IEnumerator jackpotValueUpJob()
    {
        // Runs only on the first reply and sets animJackpot equal to jackpot.
        if (JackpotNeedSet)
        {
            JackpotNeedSet = false;
            animJackpot = jackpot;
            yield break;
        }
        long viewValueSampled = animJackpot;
        long upToGo = jackpot - animJackpot;
        float endTime = 10;
        float now = 0;
        while (now < endTime)
        {
            now += Time.deltaTime;
            float soFar = now / endTime;
            if (soFar > 1f)
            {
                soFar = 1;
            }

            // Linear over 10 s. From 1000 to 2000, after 5 s soFar is 0.5 and the display shows
            // 1500. soFar is capped at 1 so the last frame lands exactly on jackpot.
            animJackpot = (long)(upToGo * soFar) + viewValueSampled;
            yield return new WaitForEndOfFrame();
        }
    }

    public UI_Panel GetPanel(PanelMode mode)
    {
        // Has no bounds check, and None returns slot 0.
        return m_panelList[(int)mode];
    }

    public Panel_Lobby_Main GetPanelMain()
    {
        // Throws InvalidCastException if the Main slot holds a different UI_Panel type.
        return (Panel_Lobby_Main)m_panelList[(int)PanelMode.Main];
    }

}
