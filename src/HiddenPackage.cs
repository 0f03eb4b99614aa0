/*
 * Collectible that stores its collected state in PlayerPrefs under its GameObject name, so each
 * package needs a unique name. At Start it reports that state to PlayerManager and hides if
 * already collected.
 */
using UnityEngine;


public class HiddenPackage : MonoBehaviour
{
    void Start ()
    {
       var isPackageCollected = PlayerPrefs.HasKey(gameObject.name);
        PlayerManager.instance.InitPackage(isPackageCollected);
        gameObject.SetActive(!isPackageCollected);
    }

    /// <summary>
    /// Any collider entering the trigger collects it; no tag is checked.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        PlayerPrefsHelper.SetBool (gameObject.name, true);
        PlayerManager.instance.CollectHiddenPackage();
        gameObject.SetActive(false);
    }
}
