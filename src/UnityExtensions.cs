using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers on engine components: alpha of an image or sprite, and a transform's local z.
/// </summary>
public static class UnityExtensions
{
	/// <summary>
	/// Sets the alpha of the image's colour, keeping its red, green and blue.
	/// </summary>
	public static void SetAlpha(this Image image, float alpha) {
		Color color = image.color;
		color.a = alpha;
		image.color = color;
	}

	public static float GetAlpha(this Image image) {
		return image.color.a;
	}

	/// <summary>
	/// Sets the alpha of the sprite's colour, keeping its red, green and blue.
	/// </summary>
	public static void SetAlpha(this SpriteRenderer renderer, float alpha) {
		Color color = renderer.color;
		color.a = alpha;
		renderer.color = color;
	}

	/// <summary>
	/// Moves the transform along its parent's z, keeping x and y.
	/// </summary>
	public static void SetLocalZ(this Transform transform, float z) {
		Vector3 position = transform.localPosition;
		position.z = z;
		transform.localPosition = position;
	}
}
