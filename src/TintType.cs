/// <summary>
/// The tints a BodyTint pulses; each has its colour in GameValues.tints.
/// </summary>
public enum TintType
{
	LowHealth
}
