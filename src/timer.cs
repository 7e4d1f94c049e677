/*
 * Shrinks this object's x scale from 1 toward 0 as timeLeft counts down, then loads GameOver
 * additively just once.
 */
using UnityEngine;
using UnityEngine.UI;

public class timer : MonoBehaviour {
	// Use this for initialization
	float _scale;
	Vector3 _position_dialog;
	float timeLeft=25000;
	float timeDefault=25000;
	bool isTimer=true;
	void Start () {
		isTimer=true;
	}
	
	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// This turns on the textName input fields.
	/// </summary>
	public void ShowUpload(){
		PlayerPrefs.SetInt("isDialogUpLoad",1);
	}
	void FixedUpdate () {
		if (timeLeft>=0) {
			// At 50 units per second, 25000 runs out after 500 seconds.
			timeLeft-=Time.deltaTime*50;
			_scale=timeLeft/timeDefault;
		
			transform.localScale= new Vector3(_scale,1);
		}
		else{
			if(isTimer){
				Application.LoadLevelAdditiveAsync("GameOver");
				isTimer=false;
			}
		}
	}
}
