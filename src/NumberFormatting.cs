/*
 * Keeps one instance in Instance and formats ints and floats with the current culture's "N"
 * pattern, which adds group separators and the culture's default decimals.
 */
using UnityEngine;

public class NumberFormatting : MonoBehaviour {

  public static NumberFormatting Instance;
    private System.Globalization.NumberFormatInfo numFormat; //from System.Globalization

    void Awake()
    {
      

        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Only the duplicate component is destroyed; its GameObject stays.
            Destroy(this);
        }

           numFormat = System.Globalization.CultureInfo.CurrentCulture.NumberFormat;
    }

    public string GetLocalFormattedNumber(float value)
    {

  return value.ToString("N", numFormat);
    }
    public string GetLocalFormattedNumber(int value)
    {

  return value.ToString("N", numFormat);
    }
}
