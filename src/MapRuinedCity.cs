/// <summary>
/// Ruined-city map screen with no behaviour beyond UIScreen.
/// </summary>
public class MapRuinedCity : BelmeZa.UIScreen
{
}
