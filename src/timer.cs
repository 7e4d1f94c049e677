using UnityEngine;
using UnityEngine.UI;

public class timer : MonoBehaviour {
	// Use this for initialization
	float _tyle;
	Vector3 _positon_dialog;
	float isTime=25000;
	float isTimeDeFault=25000;
	bool isTimer=true;
	void Start () {
		isTimer=true;
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void ShowUpload(){
		PlayerPrefs.SetInt("isDialogUpLoad",1);
	}
	void FixedUpdate () {
		if (isTime>=0) {
			isTime-=Time.deltaTime*50;
			_tyle=isTime/isTimeDeFault;
		
			transform.localScale= new Vector3(_tyle,1);
		}
		else{
			if(isTimer){
				Application.LoadLevelAdditiveAsync("GameOver");
				isTimer=false;
			}
		}
	}
}
