// Stand-in for the iTween tween plug-in: there are no frames of animation here, so the rotation is set at once.
using UnityEngine;

public static class iTween {
	public static void RotateTo (GameObject target, Vector3 rotation, float time) {
		target.transform.localRotation = Quaternion.Euler (rotation.x, rotation.y, rotation.z);
	}
}
