using UnityEngine;
using UnitySampleAssets.CrossPlatformInput;

/// <summary>
/// On the "DrivingPanel". Its controls feed the cross-platform axes that AxisCarController reads.
/// </summary>
public class CarControlButtons : MonoBehaviour
{
    public string[] axes = { "Horizontal", "Vertical" };
    public string[] buttons = new string[0];

    /// <summary>
    /// Lets go of every driving control, so the next car does not start with a held pedal.
    /// </summary>
    public void ResetAll()
    {
        foreach (string axis in axes)
            CrossPlatformInputManager.SetAxis(axis, 0);
        foreach (string button in buttons)
            CrossPlatformInputManager.SetButtonUp(button);
    }
}
