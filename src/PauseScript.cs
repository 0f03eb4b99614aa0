/*
 * Pauses by freezing game time and hiding the ad banner, and undoes both on resume.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour
{
    public void PauseGame()
    {
        Time.timeScale = 0;
        AdsMaster.instance.HideBanner();
    }

    public void UnPauseGame()
    {
        Time.timeScale = 1;
        AdsMaster.instance.ShowBanner();
    }
}
