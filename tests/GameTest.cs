using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static, as Unity's is, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTest {
	protected Host host;
	protected StringWriter output = new StringWriter ();

	public GameTest () {
		PlayerPrefs.DeleteAll ();
		Time.unscaledDeltaTime = 0.02f;
		Screen.width = 800;
		Screen.height = 480;
		if (AdMobAndroid.isInterstitalReady ()) {
			AdMobAndroid.displayInterstital ();
		}
		Console.SetOut (output);
	}

	protected ManagerControl control { get { return host.control; } }

	// Builds GameScene as the example does and runs its first frame; the settings come from url.
	protected void Start (string url = null) {
		host = new Host (url ?? Closed ());
		host.Frame ();
	}

	// An address on this machine where nothing listens.
	protected static string Closed () {
		TcpListener listener = new TcpListener (IPAddress.Loopback, 0);
		listener.Start ();
		listener.Stop ();
		return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
	}

	// Empties the board but for the tiles given as row, column, kind.
	protected void Board (params int[] tiles) {
		for (int r = 1; r < ManagerControl.NumRow - 1; r++) {
			for (int c = 1; c < ManagerControl.NumCol - 1; c++) {
				Set (r, c, -1);
			}
		}
		for (int i = 0; i < tiles.Length; i += 3) {
			Set (tiles[i], tiles[i + 1], tiles[i + 2]);
		}
		control.NumItem = tiles.Length / 3;
	}

	protected void Set (int r, int c, int kind) {
		control.map[r, c] = kind;
		control.ls_Fullitems[new Vector2 (r, c)].GetComponent<SpriteRenderer> ().sprite = kind < 0 ? null : control.Sprites[kind];
	}

	protected void Run (params string[] commands) {
		foreach (string command in commands) {
			host.Run (command);
		}
	}

	protected static int Count (string tag) {
		return GameObject.FindGameObjectsWithTag (tag).Length;
	}

	protected static int Dialogs () {
		return GameObject.Scene.Count (g => g.name == "DialogPause");
	}
}
