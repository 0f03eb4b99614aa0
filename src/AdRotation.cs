using UnityEngine;

/// <summary>
/// As a struct, assignment copies all three counters, and each starts at zero.
/// </summary>
public struct AdRotation{
	public int Admob;	//AdMob rotation state

	public int UnityAds;  //Unity Ads rotation state

	public int AppLovin; //AppLovin rotation state
}
