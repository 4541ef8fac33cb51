/// <summary>
/// Which of the current language's two fonts a bound text uses.
/// </summary>
public enum FontType {
	Primary,
	Secondary
}
