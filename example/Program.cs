// The start: builds GameScene, runs its first frame, then one command a line from standard input.
// The first argument, where given, is the address of the game store's settings.
using System;

public static class Program {
	public static void Main (string[] args) {
		Host host = new Host (args.Length > 0 ? args[0] : null);
		host.Frame ();
		string line;
		while ((line = Console.ReadLine ()) != null && host.Run (line.Trim ())) {
		}
	}
}
