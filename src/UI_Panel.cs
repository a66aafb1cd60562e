/*
 * Base panel that keeps a visibility flag, turns its GameObject on or off, and then calls the
 * optional OnShow or OnClose delegate.
 */
using UnityEngine;

public class UI_Panel : MonoBehaviour
{
    protected bool m_isVisible;

    public NoArgumentDelegate OnShow
    {
        get;
        set;
    }
    public NoArgumentDelegate OnClose
    {
        get;
        set;
    }

    public bool IsVisible()
    {
        return m_isVisible;
    }

    /// <summary>
    /// The object is activated before OnShow and deactivated before OnClose, so the delegates see
    /// the new state. Subclasses can override this.
    /// </summary>
    public virtual void SetVisible(bool isVisible)
    {
        m_isVisible = isVisible;

        if (m_isVisible)
        {
            this.gameObject.SetActive(true);
            CallShowDelegate();
        }
        else
        {
            this.gameObject.SetActive(false);
            CallCloseDelegate();
        }
    }

    protected void CallShowDelegate()
    {
        if (OnShow != null)
        {
            OnShow();
        }
    }

    protected void CallCloseDelegate()
    {
        if (OnClose != null)
        {
            OnClose();
        }
    }

    


}
