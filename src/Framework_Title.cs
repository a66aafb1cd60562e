using UnityEngine;

public class Framework_Title : MonoBehaviour
{
    /// <summary>
    /// Values double as indexes into m_panelList.
    /// </summary>
    public enum PanelMode
    {
        Main,
        Register,
    }

    public static Framework_Title instance;

    public UI_Panel[] m_panelList;

    void Awake()
    {
        instance = this;
        GameManager.Instance.Init();
        GameManager.Instance.StartScene();
    }

    void Start()
    {
        SetPanelMode(PanelMode.Main);
    }

    /// <summary>
    /// Shows the chosen panel and hides the other.
    /// </summary>
    public void SetPanelMode(PanelMode mode)
    {
        for (int i = 0; i < m_panelList.Length; i++)
        {
            m_panelList[i].SetVisible(i == (int)mode);
        }
    }

    public UI_Panel GetPanel(PanelMode mode)
    {
        return m_panelList[(int)mode];
    }
}
