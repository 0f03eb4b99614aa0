using UnityEngine;

/// <summary>
/// Adds up the player's crimes into a wanted level of 0 to maxWantedLevel stars. policeColor
/// flashes between red and blue for the police icons.
/// </summary>
public class PlayerWantedLevel : MonoBehaviour
{
    public static PlayerWantedLevel instance;

    public float crimePoints;
    public int wantedLevel;
    public int maxWantedLevel = 5;
    // Any crime gives at least one star; each further crimePerStar adds one.
    public float crimePerStar = 100f;
    // Colour changes per second.
    public float flashRate = 4f;
    public Color policeColor = Color.red;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        policeColor = Mathf.Repeat(Time.time * flashRate, 2f) < 1f ? Color.red : Color.blue;
    }

    public void ReportCrime(float crimeValue)
    {
        if (crimeValue <= 0)
            return;
        crimePoints += crimeValue;
        wantedLevel = Mathf.Clamp(Mathf.CeilToInt(crimePoints / crimePerStar), 0, maxWantedLevel);
    }
}
