/// <summary>
/// Scene names the code changes to; each is an entry of the scene list (Resources/Scenes).
/// </summary>
public static class GardaroConstants {
	public const string SystemScene = "Boot";
	public const string MainWorldMap = "MainWorldMap";
	public const string MainWorldMap_MewGame = "MainWorldMap_MewGame";
	public const string MewGameEnd = "MewGameEnd";
}
