/*
 * Opening the menu pauses time and hides the banner; OnClose undoes both only when the menu was
 * opened through OnOpen, which is tracked by onlyMenu.
 */
using UnityEngine;

public class MissionMenuUI : MonoBehaviour
{
    private bool onlyMenu;
    public GameObject missionMenu;

    public void OnClose() {
        if (onlyMenu)
        {
            onlyMenu = false;
            AdsMaster.instance.ShowBanner();
            Time.timeScale = 1f;
        }
        missionMenu.SetActive(false);
    }

    public void OnOpen() {
        onlyMenu = true;
        AdsMaster.instance.HideBanner();
        missionMenu.SetActive(true);

        Time.timeScale = 0f;
    }
}
