/*
 * While the isDialogUpLoad PlayerPref is 1, this draws Name and Email text fields with IMGUI and
 * copies each edit into constant.name and constant.email on every OnGUI pass.
 */
using UnityEngine;

public class textName : MonoBehaviour {
	public string txtName="Name";
	public string txtEmail="Email";
	public Texture2D txt_input;
	private float _w_scale;
	private float _h_scale;
	private Rect _rect_txt;
	private Rect _rect_txt2;
	public Rect _rec;
	public Rect _rec2;
	public GUIStyle _style;
	private int _fontSize;
	// Use this for initialization
	void Start () {
		// The base size is kept so that scaling in OnGUI starts from it each pass instead of
		// compounding.
		_fontSize = _style.fontSize;
	}
	void OnGUI(){
		int isDialogUpLoad= PlayerPrefs.GetInt("isDialogUpLoad");
		if (isDialogUpLoad==1) {
			// The layout is authored for 800x480 and scaled per axis. For example, at 1600 wide
			// the scale is 2, so a 100-wide texture with _rec.x 10 starts at 50*2+10*2 = 120.
			_w_scale=Screen.width/800.0f;
			_h_scale=Screen.height/480.0f;		
			_rect_txt=new Rect(txt_input.width/2*_w_scale+_rec.x*_w_scale,txt_input.height/2*_h_scale+_rec.y*_h_scale,txt_input.width*_w_scale+_rec.width*_w_scale,txt_input.height*_h_scale+_rec.height*_h_scale);
			
			_style.fontSize=Mathf.RoundToInt(_fontSize*_w_scale);
			// Name input is capped at 30 characters, email at 20.
			txtName=GUI.TextField(_rect_txt,txtName,30,_style);
			constant.name=txtName;
			
			_rect_txt2=new Rect(txt_input.width/2*_w_scale+_rec2.x*_w_scale,txt_input.height/2*_h_scale+_rec2.y*_h_scale,txt_input.width*_w_scale+_rec2.width*_w_scale,txt_input.height*_h_scale+_rec2.height*_h_scale);
			txtEmail=GUI.TextField(_rect_txt2,txtEmail,20,_style);
			constant.email=txtEmail;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
