// Does the engine's part: builds the objects that the scenes would hold, with the values that the
// inspector would give them, runs the frames and passes a player's typed input on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Host {
	public string apiUrl;
	/// <summary>
	/// Components that have already been sent Start. Frame adds every component it finds, so Start
	/// runs once per component. LoadGameScene clears this set along with the scene, so the rebuilt
	/// objects get Start again.
	/// </summary>
	HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour> ();

	/// <summary>
	/// Resets the static engine state before building GameScene: time scale, held keys, typed text
	/// and scene requests. An earlier Host in the same process may have left these set.
	/// </summary>
	public Host (string apiUrl) {
		this.apiUrl = apiUrl;
		Time.timeScale = 1;
		Input.held.Clear ();
		GUI.typed.Clear ();
		Application.requested.Clear ();
		LoadGameScene ();
	}

	/// <summary>
	/// Found by name on each use, so after a scene reload it returns the new ManagerControl. With
	/// no object of that name, Find gives null and the call on it throws.
	/// </summary>
	public ManagerControl control { get { return GameObject.Find ("ManagerControl").GetComponent<ManagerControl> (); } }

	void LoadGameScene () {
		// Emptying the scene list also drops a DialogPause left by LoadGameOver, so a reload
		// starts from nothing.
		GameObject.Scene.Clear ();
		started.Clear ();
		ManagerControl manager = new GameObject ("ManagerControl").AddComponent<ManagerControl> ();
		manager.Sprites = new List<Sprite> ();
		manager.SpritesBg = new List<Sprite> ();
		// Prefab removes its object from Scene, so these templates get no frame calls and Find
		// never sees them.
		manager.Item = Prefab ("Item", "Untagged");
		// Instantiate copies components memberwise, and Bounds is a struct, so every copy of Item
		// starts with its own copy of this size.
		manager.Item.AddComponent<SpriteRenderer> ().bounds.size = new Vector3 (0.5f, 0.6f, 0);
		manager.Item.AddComponent<Item> ();
		manager.BgItemPrefab = Prefab ("BgItem", "Untagged");
		manager.BgItemPrefab.AddComponent<SpriteRenderer> ();
		manager._line = Prefab ("line", "line");
		manager._line1 = Prefab ("line1", "line");
		// The bgclick tag is what Highlighted looks for to find the pick and hint highlights.
		manager.bgClick2 = Prefab ("bgClick2", "bgclick");
		new GameObject ("txtSocre").AddComponent<TextMesh> ();
		new GameObject ("SoundFail").AddComponent<AudioSource> ();
		new GameObject ("bg4").AddComponent<AudioSource> ();
		api store = new GameObject ("api").AddComponent<api> ();
		// With no url given, the api component keeps the url value it already holds.
		if (apiUrl != null) {
			store.url = apiUrl;
		}
		new GameObject ("AdMobFull").AddComponent<showAdMobFull> ();
		new GameObject ("timer").AddComponent<timer> ();
	}

	/// <summary>
	/// Adds the dialog beside the current objects instead of clearing them. The text fields get
	/// fixed rectangles and a font size.
	/// </summary>
	void LoadGameOver () {
		GameObject dialog = new GameObject ("DialogPause");
		dialog.AddComponent<playPausegame> ();
		textName fields = dialog.AddComponent<textName> ();
		fields.txt_input = new Texture2D (200, 40);
		fields._rec = new Rect (200, 120, 0, 0);
		fields._rec2 = new Rect (200, 200, 0, 0);
		fields._style = new GUIStyle { fontSize = 18 };
	}

	/// <summary>
	/// The GameObject constructor always adds the object to Scene. Removing it right away turns it
	/// into a template, and only copies made with Instantiate enter the scene.
	/// </summary>
	static GameObject Prefab (string name, string tag) {
		GameObject prefab = new GameObject (name);
		prefab.tag = tag;
		GameObject.Scene.Remove (prefab);
		return prefab;
	}

	/// <summary>
	/// Calls a parameterless method by name, public or not. When the type has no such method, the
	/// null-conditional skips the call. DoNotWrapExceptions lets the method's own exception reach
	/// the caller instead of a TargetInvocationException.
	/// </summary>
	static void Send (object target, string method) {
		target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (target, BindingFlags.DoNotWrapExceptions, null, null, null);
	}

	void Each (string method) {
		// Walks a snapshot, so objects created during the pass wait for the next one. The Contains
		// check stops the remaining components of an object destroyed earlier in the same pass.
		foreach (GameObject g in GameObject.Scene.ToList ()) {
			foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour> ()) {
				if (GameObject.Scene.Contains (g)) {
					Send (b, method);
				}
			}
		}
	}

	// Start once for each new component, then FixedUpdate (not while time stands), Update and OnGUI.
	public void Frame () {
		// Clearing drawn restarts the field count at zero, so typed[0] goes to the first TextField
		// drawn this frame and typed[1] to the second.
		GUI.drawn.Clear ();
		foreach (MonoBehaviour b in GameObject.Scene.ToList ().SelectMany (g => g.GetComponents<MonoBehaviour> ())) {
			if (started.Add (b)) {
				Send (b, "Start");
			}
		}
		if (Time.timeScale != 0) {
			Each ("FixedUpdate");
		}
		Each ("Update");
		Each ("OnGUI");
		// A key counts as held for one frame only, so each esc command is a single press.
		Input.held.Clear ();
		// Scene loads wait until every callback has run. Distinct turns two requests for one scene
		// in the same frame into one load. Any name other than GameScene builds the game-over
		// dialog.
		foreach (string scene in Application.requested.Distinct ().ToList ()) {
			Console.WriteLine ("scene " + scene + " loaded");
			if (scene == "GameScene") {
				LoadGameScene ();
			} else {
				LoadGameOver ();
			}
		}
		Application.requested.Clear ();
	}

	// The mouse released over the tile at row r, column c.
	public void Click (int r, int c) {
		Send (control.ls_Fullitems[new Vector2 (r, c)].GetComponent<Item> (), "OnMouseUp");
	}

	// Runs one command, then a frame; false on quit.
	public bool Run (string line) {
		// Splitting into at most two parts keeps spaces inside the argument, so "name a b" types
		// "a b".
		string[] words = line.Split (' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		// Every command but quit runs frames afterwards: one by default, N for wait N, and none
		// for wait 0.
		int frames = 1;
		switch (words[0]) {
		case "click":
			string[] cell = rest.Split (' ');
			Click (int.Parse (cell[0]), int.Parse (cell[1]));
			break;
		case "hint":
			control.SearchItem ();
			break;
		case "esc":
			Input.held.Add (KeyCode.Escape);
			break;
		case "wait":
			frames = int.Parse (rest);
			break;
		case "resume":
			GameObject dialog = GameObject.Find ("DialogPause");
			if (dialog != null) {
				Send (dialog.GetComponent<playPausegame> (), "OnMouseUp");
			}
			break;
		case "upload":
			GameObject.Find ("timer").GetComponent<timer> ().ShowUpload ();
			break;
		case "name":
			// Stays in typed until a TextField with the matching draw index takes it in a later
			// frame.
			GUI.typed[0] = rest;
			break;
		case "email":
			GUI.typed[1] = rest;
			break;
		case "ad":
			Send (GameObject.Find ("AdMobFull").GetComponent<showAdMobFull> (), "OnMouseUp");
			break;
		case "show":
			Show ();
			break;
		case "quit":
			return false;
		default:
			Console.WriteLine ("commands: click R C, hint, esc, wait N, resume, upload, name TEXT, email TEXT, ad, show, quit");
			break;
		}
		for (int i = 0; i < frames; i++) {
			Frame ();
		}
		return true;
	}

	// The cells of the tiles under a pick or hint highlight.
	public List<Vector2> Highlighted () {
		// Maps each bgclick highlight back to the cell whose tile has exactly the same position.
		// First throws if a highlight sits where no tile is.
		return GameObject.FindGameObjectsWithTag ("bgclick").Select (h => control.ls_Fullitems.First (t => t.Value.transform.position == h.transform.position).Key).ToList ();
	}

	void Show () {
		ManagerControl manager = control;
		// Leaves out the outer ring: it prints columns 1 to NumCol-2, then rows NumRow-2 down to
		// 1, top row first.
		Console.WriteLine ("    " + string.Concat (Enumerable.Range (1, ManagerControl.NumCol - 2).Select (c => c.ToString ().PadLeft (3))));
		for (int r = ManagerControl.NumRow - 2; r >= 1; r--) {
			string row = r.ToString ().PadLeft (3) + " ";
			for (int c = 1; c < ManagerControl.NumCol - 1; c++) {
				Sprite sprite = manager.ls_Fullitems[new Vector2 (r, c)].GetComponent<SpriteRenderer> ().sprite;
				// A tile prints as its sprite's index in Sprites, or as .. for a null sprite. A
				// sprite missing from the list prints -1.
				row += sprite == null ? " .." : manager.Sprites.IndexOf (sprite).ToString ().PadLeft (3);
			}
			Console.WriteLine (row);
		}
		IEnumerable<string> picked = Highlighted ().Select (k => "(" + k.x + "," + k.y + ")");
		Console.WriteLine ("score: " + GameObject.Find ("txtSocre").GetComponent<TextMesh> ().text + "  level: " + PlayerPrefs.GetInt ("levelGame") + "  lines: " + GameObject.FindGameObjectsWithTag ("line").Length + "  highlighted: " + string.Join (" ", picked));
		Console.WriteLine ("time: " + (Time.timeScale == 0 ? "stopped" : "runs") + "  time bar: " + GameObject.Find ("timer").transform.localScale.x.ToString ("0.000"));
		Console.WriteLine ("settings: " + string.Join (", ", api.appName, api.store, api.package, api.link_store, api.admob_banner, api.admob_popup, api.ga_key));
		foreach (string field in GUI.drawn) {
			Console.WriteLine ("field: " + field);
		}
	}
}
