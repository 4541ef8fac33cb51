using UnityEngine;

/// <summary>
/// Debug drawing beyond Debug.DrawLine.
/// </summary>
public static class DebugExtension
{
	const int CIRCLE_SEGMENTS = 16;

	/// <summary>
	/// Draws a circle of lines around position, in the plane facing up. The engine's debug lines
	/// show for the frame.
	/// </summary>
	public static void DebugCircle(Vector3 position, Vector3 up, Color color, float radius, float duration, bool depthTest) {
		Vector3 normal = up.normalized;
		// Any direction not along the normal gives, through two cross products, two axes of the
		// circle's plane.
		Vector3 other = Mathf.Abs(normal.x) < 0.9f ? Vector3.right : Vector3.up;
		Vector3 axisA = Cross(normal, other).normalized * radius;
		Vector3 axisB = Cross(normal, axisA.normalized) * radius;

		Vector3 last = position + axisA;
		for (int i = 1; i <= CIRCLE_SEGMENTS; i++) {
			float angle = i * 2f * Mathf.PI / CIRCLE_SEGMENTS;
			Vector3 next = position + axisA * Mathf.Cos(angle) + axisB * Mathf.Sin(angle);
			Debug.DrawLine(last, next, color);
			last = next;
		}
	}

	static Vector3 Cross(Vector3 a, Vector3 b) {
		return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	}
}
