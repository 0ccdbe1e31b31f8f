/*
 * Maps an element value to a pair of matcap textures, one transparent and one opaque, held as
 * asset fields on a ScriptableObject. GetMatCapsByElement returns the pair through out parameters,
 * so every path must assign both. Most elements map straight to their own pair. RUINED_CITY also
 * reads the current map id from the player profile to pick among five pairs.
 */
using UnityEngine;

public class MatCapMapper : ScriptableObject
{
	public Texture FireTransparent;
	public Texture FireOpaque;
	public Texture IceTransparent;
	public Texture IceOpaque;
	public Texture EarthTransparent;
	public Texture EarthOpaque;
	public Texture WaterTransparent;
	public Texture WaterOpaque;
	public Texture StoneTransparent;
	public Texture StoneOpaque;
	public Texture JungleTransparent;
	public Texture JungleOpaque;
	public Texture RuinTransparent;
	public Texture RuinOpaque;
	public Texture BattleArenaTransparent;
	public Texture BattleArenaOpaque;
	public Texture MakersCryptTransparent;
	public Texture MakersCryptOpaque;
	public Texture ForgeEntranceTransparent;
	public Texture ForgeEntranceOpaque;
	public Texture InnerForgeTransparent;
	public Texture InnerForgeOpaque;

	public void GetMatCapsByElement(GameEnums.ELEMENTS aWantedElement, out Texture aTransparent, out Texture aOpaque)
	{
		switch (aWantedElement)
		{
			case GameEnums.ELEMENTS.FIRE:
				aTransparent = FireTransparent;
				aOpaque = FireOpaque;
				break;
				
			case GameEnums.ELEMENTS.ICE:
				aTransparent = IceTransparent;
				aOpaque = IceOpaque;
				break;
				
			case GameEnums.ELEMENTS.EARTH:
				aTransparent = EarthTransparent;
				aOpaque = EarthOpaque;
				break;
				
			case GameEnums.ELEMENTS.WATER:
				aTransparent = WaterTransparent;
				aOpaque = WaterOpaque;
				break;
			
			case GameEnums.ELEMENTS.STONE:
				aTransparent = StoneTransparent;
				aOpaque = StoneOpaque;
				break;

			case GameEnums.ELEMENTS.JUNGLE:
				aTransparent = JungleTransparent;
				aOpaque = JungleOpaque;
				break;

			case GameEnums.ELEMENTS.RUINED_CITY:
					//since RuinedCity is an envirementDetruit and can be refering to a couple of map id
				if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId == 2)
				{
					// The map id is read from the PlayerProfileManager singleton at call time, so
					// the choice follows whichever map is current. For example, id 4 returns the
					// ForgeEntrance pair and id 7 falls through to the Ruin pair.
					aTransparent = BattleArenaTransparent;
					aOpaque = BattleArenaOpaque;
					break;
				}
				else if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId == 3)
				{
					aTransparent = MakersCryptTransparent;
					aOpaque = MakersCryptOpaque;
					break;
				}
				else if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId == 4)
				{
					aTransparent = ForgeEntranceTransparent;
					aOpaque = ForgeEntranceOpaque;
					break;
				}
				else if (BelmeZa.MonoSingleton<PlayerProfileManager>.Instance.m_CurrentMapId == 5)
				{
					aTransparent = InnerForgeTransparent;
					aOpaque = InnerForgeOpaque;
					break;
				}
				else
				{
					// Map ids outside 2 to 5 use the plain Ruin pair.
					aTransparent = RuinTransparent;
					aOpaque = RuinOpaque;
				}
				break;

			// Any element without its own case gets the fire pair, so both out values are always
			// assigned.
			default: //Defaulting to fire for safety
				aTransparent = FireTransparent;
				aOpaque = FireOpaque;
				break;
			}
	}
}
