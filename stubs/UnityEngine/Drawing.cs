// Stand-in for the GUI line drawing plug-in: there is no renderer, so it prints the segment.
using UnityEngine;

public static class Drawing {
	public static void DrawLine (Vector2 pointA, Vector2 pointB, Color color, float width) {
		Debug.Log ("line " + pointA + " - " + pointB);
	}
}
