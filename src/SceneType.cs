/// <summary>
/// What kind of scene an entry of the scene list is.
/// </summary>
public enum SceneType {
	System,
	Menu,
	Cutscene,
	Overworld,
	Cave,
	KitCat,
	MewGameEnd
}
