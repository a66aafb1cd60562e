/*
 * Shows one user's name and picture as a row of the invite list, and loads the picture
 * asynchronously by URL.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

using System.Security.Cryptography;
using CommOptions;

public class InviteFriendListItem : MonoBehaviour
{
    public static InviteFriendController controller;

    public Image picture;
    public Text userName;
    public Button inviteButton;

    CommOptions.SingleUserInfo myInfo;

    public void Bind(CommOptions.SingleUserInfo info)
    {
        // The parent was set while keeping the world transform, so scale and local position are
        // reset here to fit the container.
        transform.localScale = Vector2.one;
        transform.localPosition = Vector2.one;

        inviteButton.interactable = true;

        myInfo = info;

        ImageManager.Instance.GetImageOfURL(info.picture, (spr) =>
        {
            // The row may be destroyed before the image arrives, and Unity's null check then skips
            // the assignment.
            if (picture == null)
            {
                return;
            }

            if (spr != null)
            {
                picture.sprite = spr;
            }
        });

        userName.text = info.userName;
    }
}
