/*
 * Pauses game time and hides the banner ad while this object is active; deactivating it resumes
 * time and shows the banner.
 */
using UnityEngine;

public class UnpauseOnInactive : MonoBehaviour {

	void OnDisable(){
		Time.timeScale = 1;
		AdsMaster.instance.ShowBanner ();
	}
	void OnEnable(){
		Time.timeScale = 0;
		AdsMaster.instance.HideBanner ();
	}
}
