// Stand-in for the ad service: it shows no ad, so no rewarded video is ever watched and no reward
// is granted.
using System;
public class AdManager
{
	public static AdManager instence = new AdManager();
	public void CallAds()
	{
		Console.WriteLine("AdManager: no ad shown");
	}
	public void ShowRewardedVideoUnity()
	{
		Console.WriteLine("AdManager: no rewarded video shown, no reward");
	}
}
