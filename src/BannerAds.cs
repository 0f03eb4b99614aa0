/*
 * Shows or hides the AdsMaster banner on Start according to hideBanner, and hides it when
 * disabled.
 */
using UnityEngine;

public class BannerAds : MonoBehaviour {

	public bool hideBanner;

	// Use this for initialization
	void Start () {

		if (hideBanner) {
			AdsMaster.instance.HideBanner();
		}
		else
			AdsMaster.instance.ShowBanner();
	}
	void OnDisable()
	{
		AdsMaster.instance.HideBanner();
	}

}
