using UnityEngine;

/// <summary>
/// One layer of touch handling in a TouchLayerManager. A touch (a mouse press) is offered to the
/// layers in the order they were added; the first layer taking it gets its moves and its end.
/// </summary>
public abstract class TouchLayer {
	/// <summary>
	/// A touch began at the screen point; true to take it.
	/// </summary>
	public abstract bool TouchBegan(Vector3 screenPosition);

	/// <summary>
	/// The taken touch is still down, at the screen point.
	/// </summary>
	public abstract void TouchMoved(Vector3 screenPosition);

	/// <summary>
	/// The taken touch was lifted.
	/// </summary>
	public abstract void TouchEnded(Vector3 screenPosition);
}
