/// <summary>
/// Ids of the strings the code names; each is a row id in the strings CSV.
/// </summary>
public static class StringKey {
	/// <summary>
	/// Each value equals the name of its constant, so the same text finds both the constant here
	/// and its row in the strings CSV. Keep new keys that way.
	/// </summary>
	public const string TITLESCENE_01 = "TITLESCENE_01";
	public const string TITLESCENE_03 = "TITLESCENE_03";
	public const string SYS_QUIT_GAME = "SYS_QUIT_GAME";
	public const string GNR_CONFIRMATION = "GNR_CONFIRMATION";
	public const string GNR_LEVEL_FORMAT = "GNR_LEVEL_FORMAT";
	public const string GNR_COMPLETE = "GNR_COMPLETE";
	public const string GNR_MAX = "GNR_MAX";
	public const string GNR_EQUIP_SKILL_HINT = "GNR_EQUIP_SKILL_HINT";
	public const string CLOUD_CHOOSE_FILE = "CLOUD_CHOOSE_FILE";
	/// <summary>
	/// Keys that share a prefix sit together, so a new key goes beside those with its prefix.
	/// </summary>
	public const string MEW_UNLOCKED = "MEW_UNLOCKED";
	public const string MEW_MAINMENU_NOTICE = "MEW_MAINMENU_NOTICE";
	public const string MEW_NO_REWARDS = "MEW_NO_REWARDS";
	public const string MEW_PANEL_TITLE = "MEW_PANEL_TITLE";
	public const string MEW_TITLE = "MEW_TITLE";
	/// <summary>
	/// As const strings, these keys are compiled into each caller, so changing a value means
	/// rebuilding those callers and renaming the CSV row to match.
	/// </summary>
	public const string QST_LEVEL_LABEL = "QST_LEVEL_LABEL";
	public const string QST_REWARD_LABEL = "QST_REWARD_LABEL";
	public const string QST_ABANDON_QUEST = "QST_ABANDON_QUEST";
	public const string QST_ABANDON_QUEST_NOTICE = "QST_ABANDON_QUEST_NOTICE";
	public const string QST_QUESTS_COMPLETED = "QST_QUESTS_COMPLETED";
	public const string QST_QUESTS_COMPLETED_NOTICE = "QST_QUESTS_COMPLETED_NOTICE";
}
