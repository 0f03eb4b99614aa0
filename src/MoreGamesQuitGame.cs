/*
 * The Escape key opens the more-games popup, whose buttons quit the application, show the
 * MoreGamesManager singleton, or just close the popup.
 */
using UnityEngine;
using WelbeVel.Common;

public class MoreGamesQuitGame : MonoBehaviour {
    
    public GameObject moregamesPopup;

    public void QuitGame()
    {
        Application.Quit();
    }

    public void MoreGames()
    {
        Singleton<MoreGamesManager>.Instance.Show();
        this.moregamesPopup.SetActive(false);
    }

    public void CloseMenu()
    {
        this.moregamesPopup.SetActive(false);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.moregamesPopup.SetActive(true);
        }
    }
}
