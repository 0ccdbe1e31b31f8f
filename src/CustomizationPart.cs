/// <summary>
/// One customization part: the hero element it is for, its slot, and the element it comes from.
/// </summary>
public class CustomizationPart
{
	public GameEnums.ELEMENTS m_HeroElement;
	public GameEnums.CUSTOMIZATION_PART m_Part;
	public GameEnums.ELEMENTS m_PartElement;

	public CustomizationPart(GameEnums.ELEMENTS aHeroElement, GameEnums.CUSTOMIZATION_PART aPart, GameEnums.ELEMENTS aPartElement)
	{
		m_HeroElement = aHeroElement;
		m_Part = aPart;
		m_PartElement = aPartElement;
	}
}
