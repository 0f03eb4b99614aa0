using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The mission countdown in scaled time. At zero it calls the mission's TimerIsDone; a watched
/// video gives extraTime more.
/// </summary>
public class Timer : MonoBehaviour
{
    public Text timeText;
    public float extraTime = 30f;

    public float timeLeft;
    public bool running;
    private Mission mission;

    void Awake()
    {
        if (timeText == null)
            timeText = GetComponent<Text>();
    }

    public void StartTimer(float seconds, Mission mission)
    {
        this.mission = mission;
        timeLeft = seconds;
        running = true;
        ShowTime();
    }

    void Update()
    {
        if (!running)
            return;

        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            timeLeft = 0;
            running = false;
            ShowTime();
            mission.TimerIsDone();
        }
        else
        {
            ShowTime();
        }
    }

    /// <summary>
    /// Stops the count. The mission is kept for the extend-time callbacks.
    /// </summary>
    public void ResetTimer()
    {
        running = false;
        timeLeft = 0;
        if (timeText != null)
            timeText.text = "";
    }

    public void CallBackExtendTimer()
    {
        timeLeft = extraTime;
        running = true;
        ShowTime();
        if (mission != null)
            mission.ExtraTime();
    }

    public void CallBackExtendTimerFailed()
    {
        ResetTimer();
        if (mission != null)
            mission.AbortMission();
    }

    // Shown as minutes:seconds, rounded up, e.g. 61.2 s left reads "1:02".
    void ShowTime()
    {
        if (timeText == null)
            return;
        int seconds = Mathf.CeilToInt(timeLeft);
        timeText.text = (seconds / 60) + ":" + (seconds % 60).ToString("00");
    }
}
