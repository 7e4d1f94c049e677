using UnityEngine;
using UnityEngine.UI;

public class playPausegame : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Restore normal time before removing the dialog, or the game stays paused.
	/// </summary>
	void OnMouseUp(){
		Time.timeScale=1;
		print("xoa");
		GameObject ChildObject = GameObject.Find("DialogPause");
		Destroy (ChildObject);
	}
}
