/*
 * Runs the in-game menu. It opens the popup menu with its effect, passes exit requests to
 * PlayManager and toggles background music. music_isOn starts true and decides which of the two
 * music buttons is shown.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

using CommOptions;


public class MenuController : MonoBehaviour {
    public PlayManager playManager;

    public GameObject popupMenu;
    public GameObject panelInvite;
    public GameObject button_musicOn;
    public GameObject button_musicOff;

    public GameObject button_invite;
    public GameObject button_home;

    public GameObject panelExitReserve;

    public PopupActor popup2;

    bool music_isOn;

    public void Start()
    {
        music_isOn = true;
        resetMusicIcon();
    }

    public void resetMusicIcon()
    {
        // While music plays, the "off" button is visible so pressing it turns music off; otherwise
        // the "on" button shows.
        button_musicOff.SetActive(music_isOn);
        button_musicOn.SetActive(!music_isOn);
    }

    public void openMenu()
    {
        popupMenu.SetActive(true);
        popupMenu.GetComponent<PopupEffAni>().On();
    }

    public void closeMenu()
    {
    }

    public void onExitPressed()
    {
        closeMenu();
        playManager.promptExit();
    }

    public void MusicOnOff(bool turnOn)
    {
        // The state is stored before BGM starts or stops, so resetMusicIcon reflects the new
        // choice.
        music_isOn = turnOn;
        if (music_isOn)
        {
            BGMPlayer.player.startMusic();
        }
        else
        {
            BGMPlayer.player.stopMusic();
        }

        resetMusicIcon();
    }
}
