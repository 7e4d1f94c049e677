/*
 * Once api has set isCheck to 1 and the stored admob_popup unit id is not empty, this requests an
 * interstitial ad, then shows it on mouse release or when the frame counter passes 10000. Both
 * display paths clear isRequested, so the next Update requests again.
 */
using UnityEngine;

public class showAdMobFull : MonoBehaviour {

	// Use this for initialization
	bool isRequested=false;
	private float time;
	void Start () {
		time=0;	
	}
	void OnMouseUp(){
		if (AdMobAndroid.isInterstitalReady()){
			AdMobAndroid.displayInterstital();
		}
		isRequested=false;
	}
	// Update is called once per frame
	void Update () {
		int isCheck= PlayerPrefs.GetInt("isCheck",0);
		// The counter rises by one per Update, so 10000 counts frames rather than seconds.
		time=time+1;
		if (isCheck==1&&(!isRequested)) {
			isRequested=true;
			if(( PlayerPrefs.GetString("admob_popup")==null) || (PlayerPrefs.GetString("admob_popup")==string.Empty)){
				print("Không hiên thị quảng cáo popup");
			}
			else{			
				if (!AdMobAndroid.isInterstitalReady()) {
					AdMobAndroid.requestInterstital(PlayerPrefs.GetString("admob_popup"));
				}
			}
		}
		if (time > 10000) {
			if (AdMobAndroid.isInterstitalReady()) {
				AdMobAndroid.displayInterstital ();
			}
			time=0;
			isRequested=false;
		}
	}
}
