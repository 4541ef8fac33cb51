/// <summary>
/// Clip ids the code names.
/// </summary>
public static class SoundEffect {
	/// <summary>
	/// Music ids begin with bgm_. Being const, each value is compiled into the code that uses it,
	/// so renaming a clip means changing the string here.
	/// </summary>
	public const string OverworldMusic = "bgm_overworld";
	public const string OverworldMusic2 = "bgm_overworld2";
	public const string VictoryMusic = "bgm_victory";
	/// <summary>
	/// Ambience ids begin with amb_.
	/// </summary>
	public const string OverworldAmbience = "amb_overworld";
	/// <summary>
	/// Effect ids from here on begin with sfx_.
	/// </summary>
	public const string ButtonPress = "sfx_button_press";
	public const string ButtonPressPositive = "sfx_button_press_positive";
	public const string ButtonSelect = "sfx_button_select";
	public const string Teleport = "sfx_teleport";
	public const string Speech = "sfx_speech";
	public const string TargetEnemy = "sfx_target_enemy";
	public const string InteractGeneral = "sfx_interact_general";
	public const string InteractChestTrigger = "sfx_interact_chest";
}
