/// <summary>
/// The names of the events sent through Messenger.
/// </summary>
public static class EventConstants
{
	/// <summary>
	/// Every value spells its own identifier. Being const, the strings are copied into the code
	/// that uses them, so a changed value reaches another assembly only once that assembly is
	/// rebuilt.
	/// </summary>
	public const string ARENA_BEGIN = "ARENA_BEGIN";
	public const string ARENA_BOSS_BEGIN = "ARENA_BOSS_BEGIN";
	public const string ARENA_LEVEL_COMPLETE = "ARENA_LEVEL_COMPLETE";
	public const string ARENA_WON = "ARENA_WON";
	public const string BEST_COMBO_COUNT_CHANGED = "BEST_COMBO_COUNT_CHANGED";
	public const string BOSS_BATTLE_WON = "BOSS_BATTLE_WON";
	public const string BOSS_CHANGING_STAGE = "BOSS_CHANGING_STAGE";
	public const string BOSS_LORD_SKULL_SPIDER_HP_CHANGED = "BOSS_LORD_SKULL_SPIDER_HP_CHANGED";
	public const string BOSS_SHIELD_DOWN = "BOSS_SHIELD_DOWN";
	public const string BOSS_SHIELD_UP = "BOSS_SHIELD_UP";
	public const string BOSS_START = "BOSS_START";
	public const string GAME_RESUME = "GAME_RESUME";
	public const string KILL_COMPASS = "KILL_COMPASS";
	public const string LEVEL_SELECTED = "LEVEL_SELECTED";
	public const string LOCALIZED_CHANGED = "LOCALIZED_CHANGED";
	public const string MAKE_PLAYER_INVINCIBLE = "MAKE_PLAYER_INVINCIBLE";
	/// <summary>
	/// Paired names such as ON_ENTER_KO and ON_EXIT_KO, SWIPE_LEFT and SWIPE_RIGHT, and
	/// BOSS_SHIELD_DOWN and BOSS_SHIELD_UP are separate events.
	/// </summary>
	public const string ON_ENTER_KO = "ON_ENTER_KO";
	public const string ON_EXIT_KO = "ON_EXIT_KO";
	public const string SCORE_CHANGED = "SCORE_CHANGED";
	public const string SWIPE_LEFT = "SWIPE_LEFT";
	public const string SWIPE_RIGHT = "SWIPE_RIGHT";
	/// <summary>
	/// The TUTO_ names reuse the suffixes of the GameEnums.TUTORIAL values, except that ORBS has no
	/// event here and TUTO_ENNEMY_KILLED has no enum value.
	/// </summary>
	public const string TUTO_BASIC_ATTACK = "TUTO_BASIC_ATTACK";
	public const string TUTO_BASIC_MOVE = "TUTO_BASIC_MOVE";
	public const string TUTO_COMBO_STREAK = "TUTO_COMBO_STREAK";
	public const string TUTO_ENNEMY_KILLED = "TUTO_ENNEMY_KILLED";
	public const string TUTO_MASK = "TUTO_MASK";
	public const string TUTO_PROTECTOR = "TUTO_PROTECTOR";
	public const string TUTO_SIGNATURE_MOVE = "TUTO_SIGNATURE_MOVE";
}
