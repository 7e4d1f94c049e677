/*
 * Checks the flow around the board: pausing with Escape and the later time stop, the time bar
 * running out, resuming, the upload dialog's scaled fields and length limits, and store settings
 * and ads. Serve answers one HTTP GET from a local socket, so the api component gets a reply
 * without any outside network.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest {
	/// <summary>
	/// string.Format fills {0} with the popup id; an empty id exercises the path with no ad.
	/// </summary>
	const string Reply = "<response><action>public</action><status>1</status><message>OK</message><data><appName>App</appName><store>Store</store><package>com.example.app</package><link_store>http://127.0.0.1/</link_store><admob_banner>banner</admob_banner><admob_popup>{0}</admob_popup><ga_key>ga</ga_key></data></response>";

	// Serves one reply on this machine and gives its address.
	static string Serve (string body) {
		TcpListener listener = new TcpListener (IPAddress.Loopback, 0);
		listener.Start ();
		Task.Run (() => {
			using TcpClient client = listener.AcceptTcpClient ();
			NetworkStream stream = client.GetStream ();
			// Reads only the request line, then sends a fixed response with Content-Length counted
			// in UTF-8 bytes and Connection: close. The listener stops after this one client.
			new System.IO.StreamReader (stream).ReadLine ();
			stream.Write (Encoding.UTF8.GetBytes ("HTTP/1.1 200 OK\r\nContent-Length: " + Encoding.UTF8.GetByteCount (body) + "\r\nConnection: close\r\n\r\n" + body));
			listener.Stop ();
		});
		// Binding to port 0 lets the system choose a free port, so the address is read back from
		// the bound endpoint.
		return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/api/game/public?gstore_id=14";
	}

	[Fact]
	public void EscapeLoadsGameOverOnceAndStopsTimeAbout100FramesLater () {
		Start ();
		// Three presses yield one dialog. After Start's frame plus 91 more, time still runs; 10
		// frames later it has stopped.
		Run ("esc", "esc", "esc", "wait 90");
		Assert.Equal (1, Dialogs ());
		Assert.Equal (1, Time.timeScale);
		Run ("wait 10");
		Assert.Equal (0, Time.timeScale);
	}

	[Fact]
	public void TimeBarShrinksAndLoadsGameOverOnceWhenItRunsOut () {
		// Each frame's delta becomes 10 seconds. That gives 0.98 after the first frame, no dialog
		// by frame 49, and one by frame 59.
		Time.unscaledDeltaTime = 10;
		Start ();
		Assert.Equal (0.98f, GameObject.Find ("timer").transform.localScale.x, 3);
		Run ("wait 48");
		Assert.Equal (0, Dialogs ());
		Run ("wait 10");
		Assert.Equal (1, Dialogs ());
	}

	[Fact]
	public void ResumeSetsTimeGoingAndRemovesTheDialog () {
		Start ();
		Run ("esc", "wait 105", "resume", "wait 5");
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (0, Dialogs ());
	}

	[Fact]
	public void UploadDialogScalesItsFieldsAndKeepsTheTypedText () {
		// With the screen at twice 800 by 480, the fields are expected 400 wide and 80 high. The
		// 40-character inputs are expected cut to 30 for the name and 20 for the email.
		Screen.width = 1600;
		Screen.height = 960;
		Start ();
		Run ("esc");
		Assert.Empty (GUI.drawn);
		// Each command runs a frame, so the typed text reaches its field in a frame after the
		// command.
		Run ("upload", "name " + new string ('n', 40), "email " + new string ('e', 40));
		Assert.Equal (new string ('n', 30), constant.name);
		Assert.Equal (new string ('e', 20), constant.email);
		Assert.StartsWith ("Rect { x = 600, y = 280, width = 400, height = 80 }", GUI.drawn[0]);
		Assert.StartsWith ("Rect { x = 600, y = 440, width = 400, height = 80 }", GUI.drawn[1]);
	}

	[Fact]
	public void SettingsFromTheStoreLandInApiAndPlayerPrefs () {
		Start (Serve (string.Format (Reply, "popup")));
		Assert.Equal (("App", "Store", "com.example.app", "http://127.0.0.1/", "banner", "popup", "ga"), (api.appName, api.store, api.package, api.link_store, api.admob_banner, api.admob_popup, api.ga_key));
		Assert.Equal ("popup", PlayerPrefs.GetString ("admob_popup"));
		Assert.Equal ("App", PlayerPrefs.GetString ("appName"));
		Assert.Equal (1, PlayerPrefs.GetInt ("isCheck"));
	}

	[Fact]
	public void FailedDownloadIsReportedAndStoresNothing () {
		Start ();
		// Start's default address is a closed local port, so the download fails and no setting is
		// stored.
		Assert.Contains ("Error downloading", output.ToString ());
		Assert.Equal (0, PlayerPrefs.GetInt ("isCheck"));
		Assert.False (PlayerPrefs.HasKey ("appName"));
	}

	[Fact]
	public void AdIsRequestedOnceWithThePopupIdAndShownOnAClick () {
		Start (Serve (string.Format (Reply, "popup")));
		Run ("wait 5");
		// After five frames, the output should hold exactly one request line for the popup id.
		Assert.Single (output.ToString ().Split ('\n'), l => l.StartsWith ("ad requested: popup"));
		Run ("ad");
		Assert.Contains ("ad shown: popup", output.ToString ());
	}

	[Fact]
	public void NoAdIsRequestedWithoutAPopupId () {
		Start (Serve (string.Format (Reply, "")));
		Run ("wait 5", "ad");
		Assert.Equal (1, PlayerPrefs.GetInt ("isCheck"));
		// No output line may contain "ad ", which rules out both the requested and the shown
		// messages.
		Assert.DoesNotContain ("ad ", output.ToString ());
	}
}
