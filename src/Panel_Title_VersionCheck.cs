/*
 * Fills the version-check screen's checking and new-version labels from the language table when
 * the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class Panel_Title_VersionCheck : MonoBehaviour
{
	public Text m_txtCheking;
	public Text m_txtUpdate;
	public Text m_btnUpdate;
	public Text m_txtError;
	public Text m_btnRetry;
	public Text m_btnExit;

	private void Start()
	{
		m_txtCheking.text = Lang.Instance.getValue("VersionCheck");
		m_txtUpdate.text = Lang.Instance.getValue("NewVersion");
	}
}
