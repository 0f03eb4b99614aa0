using UnityEngine;

/// <summary>
/// The helicopter's model: holds its ApacheData and spins the rotors while it flies.
/// </summary>
public class Apache : MonoBehaviour
{
    public ApacheData apacheData = new ApacheData();
    public Transform rotor;
    public Transform tailRotor;

    /// <summary>
    /// Called each frame while the helicopter is flown.
    /// </summary>
    public void UpdateSpecific()
    {
        float step = apacheData.rotorSpeed * Time.deltaTime;
        if (rotor != null)
            rotor.localRotation = rotor.localRotation * Quaternion.Euler(0, step, 0);
        if (tailRotor != null)
            tailRotor.localRotation = tailRotor.localRotation * Quaternion.Euler(step, 0, 0);
    }
}
