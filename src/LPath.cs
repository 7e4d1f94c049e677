using System.Collections.Generic;

// The points of a path: its ends and the corners between them.
public class LPath {
	public List<Vec2> points = new List<Vec2> ();

	public LPath (params Vec2[] points) {
		this.points.AddRange (points);
	}
}
