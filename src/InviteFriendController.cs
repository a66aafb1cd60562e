/*
 * Fills an invite list from a list of user records and shows the result through a shared popup.
 * Users already seated in the current game are skipped. BuildList removes the old rows first, then
 * creates one friendListObject row for each remaining user and hands it the record through Bind.
 * Errors, an empty list and a finished invite are all reported through the same popup.
 */
using UnityEngine;
using System.Collections.Generic;


using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using CommOptions;

using System.Security.Cryptography;

public class InviteFriendController : MonoBehaviour {
    public DBComm dbComm;
    public PopupActor popup;
    public GameObject friendListObject;
    public GameObject listViewContainer;
    public PlayManager playManager;

    public void closePanel()
    {
        GetComponent<PopupEffAni>().Off(null);
    }

    public void onFail()
    {
        popup.setTitle(Lang.Instance.getValue("Error"));
        popup.setContent(Lang.Instance.getValue("NetworkError"));
        // The callback given to the popup deactivates this panel.
        popup.On(() =>
        {
            gameObject.SetActive(false);
        }, null);
    }
    public void onFail(string msg)
    {
        popup.setTitle(Lang.Instance.getValue("Error"));
        popup.setContent(msg);
        popup.On(() =>
        {
            gameObject.SetActive(false);
        }, null);
    }

    public void BuildList(List< CommOptions.SingleUserInfo > userList)
    {
        // Set as a static field so every row created below can reach this controller.
        InviteFriendListItem.controller = this;

        // With no users at all, the error popup shows and the panel closes at once, and any old
        // rows are left in place.
        if (userList.Count == 0)
        {
            popup.setTitle(Lang.Instance.getValue("Error"));
            popup.setContent(Lang.Instance.getValue("NoFriends"));
            popup.On(null, null);
            this.gameObject.SetActive(false);
            return;
        }

        clearList();

        // A user is hidden only when its accout_id string equals a seated PlayerActor's
        // playerName.
        List<string> playerIDs = new List<string>();
        foreach (PlayerActor actor in playManager.players)
        {
            playerIDs.Add(actor.playerName);
        }

        foreach (SingleUserInfo singleUser in userList)
        {
            if (playerIDs.Contains(singleUser.accout_id))
            {
                continue;
            }

            GameObject item = Instantiate(friendListObject);
            // SetParent keeps the world transform by default, so Bind resets local scale and
            // position afterwards.
            item.transform.SetParent(listViewContainer.transform);
            item.GetComponent<InviteFriendListItem>().Bind(singleUser);
        }
    }

    public void clearList()
    {
        if (listViewContainer.transform.childCount > 0)
        {
            // Walks from the last child down to index 0, so every index visited is valid.
            for (int i = listViewContainer.transform.childCount - 1; i >= 0; i--)
            {
                Destroy(listViewContainer.transform.GetChild(i).gameObject);
            }
        }
    }

    public void InviteDone()
    {
        popup.setTitle(Lang.Instance.getValue("Done"));
        popup.setContent(Lang.Instance.getValue("Success"));
        popup.On(null, null);
    }
}
