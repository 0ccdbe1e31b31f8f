/// <summary>
/// The physics layers of the game's objects.
/// </summary>
public static class LayerConstants
{
	public const int PLAYER = 8;
	public const int ENEMY = 9;
	public const int GROUND = 10;
	public const int IGNORE_PLAYER = 11;
	public const int BOSS_SPIDER = 12;
}
