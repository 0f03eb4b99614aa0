/// <summary>
/// Where AppLovin sits in the ad order; members implicitly run 0 to 2.
/// </summary>
public enum RotationOrder{
	AppLovinFirst,	//AppLovin first
	AppLovinSecond,	//AppLovin second
	AppLovinThird,	//AppLovin third
};
