/*
 * Base class for missions: the virtual hooks do nothing unless a subclass overrides them, and
 * ExtendTime shows a video ad whose success and failure callbacks go to the mission's Timer.
 */
using UnityEngine;

public class Mission : MonoBehaviour
{
    public bool WonDaily;
    public Timer timer;
    public MissionEnabler missionEnabler;

    public virtual void AbortMission()
    {
        
    }

    public virtual void TimerIsDone()
    {
        
    }

    public virtual void SetLoc()
    {
        
    }

    public virtual void ExtraTime()
    {
        
    }

    public void ExtendTime()
    {
        VideoAdHandler.instance.ShowAdvertisement(timer.CallBackExtendTimer, timer.CallBackExtendTimerFailed);
    }
}
