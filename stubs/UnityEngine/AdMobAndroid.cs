// Stand-in for the AdMob ad plug-in, with no ad network behind it: a request makes one ad ready,
// and showing it prints it and uses it up.
using UnityEngine;

public static class AdMobAndroid {
	static string ready;

	public static bool isInterstitalReady () {
		return ready != null;
	}

	public static void requestInterstital (string adUnitId) {
		Debug.Log ("ad requested: " + adUnitId);
		ready = adUnitId;
	}

	public static void displayInterstital () {
		Debug.Log ("ad shown: " + ready);
		ready = null;
	}
}
