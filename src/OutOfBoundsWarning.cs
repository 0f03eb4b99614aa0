/*
 * Shows an out-of-bounds warning. ShowWarning starts a sound, a message and a countdown bar, and
 * while the warning runs Update pulses the overlay image's alpha up and down and ticks the timer.
 * If the timer passes zero, the warning stops and the helicopter found in the scene takes 100000
 * damage. StopWarning ends it early, after which Update fades the overlay back to zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutOfBoundsWarning : MonoBehaviour
{
    [Range(0, 1)]
    public float maxAlpha = 0.5f;
    private bool increaseAlpha = true;
    public float colorRate = 1;
    private Image warningOverlay;
    private float currentAlpha;
    public float warningSeconds = 10;
    private bool showWarning;
    private float remainingSeconds;

    public GameObject warningMessage;
    public Text warningCountdown;
    public Image warningBarMask;
    private AudioSource warningSound;

    Camera cam;


    void Start()
    {
        warningSound = GetComponent<AudioSource>();
        warningOverlay = GetComponent<Image>();
        // Takes a full unit off the alpha so the overlay starts hidden.
        warningOverlay.color -= new Color(0, 0, 0, 1);
        showWarning = false;
        warningMessage.SetActive(false);
        cam = FindObjectOfType<CarCameras>().GetComponent<Camera>();
    }

    public void ShowWarning()
    {
        warningSound.Play();
        currentAlpha = 0;
        increaseAlpha = true;
        remainingSeconds = warningSeconds;
        warningBarMask.fillAmount = 1;
        showWarning = true;
        warningMessage.SetActive(true);
    }

    public void StopWarning()
    {
        warningSound.Stop();
        warningMessage.SetActive(false);
        showWarning = false;
    }

    void Update()
    {
        if (showWarning)
        {
            UpdateWarningText();
            if (increaseAlpha)
            {
                currentAlpha += Time.deltaTime * colorRate;
                // Alpha climbs to maxAlpha, falls to zero, then climbs again; with colorRate 1 and
                // maxAlpha 0.5, each rise or fall takes half a second.
                increaseAlpha = currentAlpha < maxAlpha;
            }
            else
            {
                currentAlpha -= Time.deltaTime * colorRate;
                increaseAlpha = currentAlpha <= 0;
            }

            warningOverlay.color = new Color(warningOverlay.color.r, warningOverlay.color.g, warningOverlay.color.b, currentAlpha);
        }
        else
        {
            if (currentAlpha > 0)
            {
                currentAlpha -= Time.deltaTime * colorRate;
                warningOverlay.color = new Color(warningOverlay.color.r, warningOverlay.color.g, warningOverlay.color.b, currentAlpha);
            }
        }
    }

    void UpdateWarningText()
    {
        // The bar is set from the time left before this frame's tick, going from 1 down toward 0.
        warningBarMask.fillAmount = (remainingSeconds / warningSeconds);
        remainingSeconds -= Time.deltaTime;
        int value = (int)remainingSeconds;
        // Hundredths of a second: with 7.456 left, value is 7 and floatValue is 45, shown as
        // 07.45.
        int floatValue = (int)((remainingSeconds - value) * 100);

        if (remainingSeconds < 0)
        {
            warningCountdown.text = "00.00";
            StopWarning();
            FindObjectOfType<HelicopterHealth>().Damage(100000, Vector3.zero, false, Vector3.zero);
        }
        else
        {
            warningCountdown.text = string.Format("{0:00}.{1:00}", value, floatValue);
        }
    }
}
