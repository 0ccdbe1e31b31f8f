using BelmeZa;
using UnityEngine;

/// <summary>
/// The game's enums and the level names built from them. HEROES and ELEMENTS share the order that the
/// profile's per-element rows, HeroColorManager and MatCapMapper index by.
/// </summary>
public static class GameEnums
{
	public enum AUDIO
	{
		MUSIC,
		SON
	}

	public enum Boss
	{
		None,
		SkullSpider,
		SkullSlicer,
		SkullScorpio,
		SkullBasher,
		SkullGrinder
	}

	/// <summary>
	/// The nine part slots of a hero. Slot 4 is the weapon hand, which the unlockable-parts table does
	/// not name.
	/// </summary>
	public enum CUSTOMIZATION_PART
	{
		LEFT_UPPER_ARM = 0,
		RIGHT_UPPER_ARM = 1,
		LEFT_FOREARM = 2,
		RIGHT_FOREARM = 3,
		FOOT = 4,
		LEFT_THIGH = 5,
		RIGHT_THIGH = 6,
		LEFT_LEG = 7,
		RIGHT_LEG = 8
	}

	public enum ELEMENTS
	{
		[ERData("Elements", "Fire", typeof(GameObject))]
		FIRE = 0,
		[ERData("Elements", "Ice", typeof(GameObject))]
		ICE = 1,
		[ERData("Elements", "Earth", typeof(GameObject))]
		EARTH = 2,
		[ERData("Elements", "Water", typeof(GameObject))]
		WATER = 3,
		[ERData("Elements", "Stone", typeof(GameObject))]
		STONE = 4,
		[ERData("Elements", "Jungle", typeof(GameObject))]
		JUNGLE = 5,
		[ERData("Elements", "Blacksmith", typeof(GameObject))]
		BLACKSMITH = 6,
		[ERData("Elements", "RuinedCity", typeof(GameObject))]
		RUINED_CITY = 7
	}

	public enum HEROES
	{
		[ERData("Prefabs/Toas", "Tahu", typeof(GameObject))]
		TAHU_FIRE = 0,
		[ERData("Prefabs/Toas", "Kopaka", typeof(GameObject))]
		KOPAKA_ICE = 1,
		[ERData("Prefabs/Toas", "Onua", typeof(GameObject))]
		ONUA_EARTH = 2,
		[ERData("Prefabs/Toas", "Gali", typeof(GameObject))]
		GALI_WATER = 3,
		[ERData("Prefabs/Toas", "Pohatu", typeof(GameObject))]
		POHATU_STONE = 4,
		[ERData("Prefabs/Toas", "Lewa", typeof(GameObject))]
		LEWA_JUNGLE = 5,
		[ERData("Prefabs/Toas", "Tahu_Exclusive", typeof(GameObject))]
		TAHU_FIRE_SPECIAL = 6,
		[ERData("Prefabs/Toas", "Kopaka_Exclusive", typeof(GameObject))]
		KOPAKA_ICE_SPECIAL = 7,
		[ERData("Prefabs/Toas", "Onua_Exclusive", typeof(GameObject))]
		ONUA_EARTH_SPECIAL = 8,
		[ERData("Prefabs/Toas", "Ekimu", typeof(GameObject))]
		EKIMU_BLACKSMITH = 9
	}

	public enum FXIntensity
	{
		NONE,
		NORMAL,
		DASH_TRAIL,
		SIGNATURE_ONE_READY,
		SIGANTURE_TWO_READY
	}

	public enum SCREEN
	{
		[ERData("Screens", "TitleScreen", typeof(GameObject))]
		TITLE_SCREEN,
		[ERData("Screens", "HeroSelector", typeof(GameObject))]
		HERO_SELECTOR,
		[ERData("Screens", "MapRegion", typeof(GameObject))]
		MAP_REGION,
		[ERData("Screens", "MapFire", typeof(GameObject))]
		MAP_FIRE,
		[ERData("Screens", "MapIce", typeof(GameObject))]
		MAP_ICE,
		[ERData("Screens", "MapEarth", typeof(GameObject))]
		MAP_EARTH,
		[ERData("Screens", "MapWater", typeof(GameObject))]
		MAP_WATER,
		[ERData("Screens", "MapStone", typeof(GameObject))]
		MAP_STONE,
		[ERData("Screens", "MapJungle", typeof(GameObject))]
		MAP_JUNGLE,
		[ERData("Screens", "MapRuinedCity", typeof(GameObject))]
		MAP_RUINED_CITY,
		[ERData("Screens", "Customization", typeof(GameObject))]
		CUSTOMIZATION,
		[ERData("Screens", "HowToPlay", typeof(GameObject))]
		HOW_TO_PLAY,
		[ERData("Screens", "Settings", typeof(GameObject))]
		SETTING,
		[ERData("Screens", "HUD", typeof(GameObject))]
		HUD,
		[ERData("Screens", "PauseMenu", typeof(GameObject))]
		PAUSE,
		[ERData("Screens", "LoadingGeneric", typeof(GameObject))]
		LOADING_GENERIC,
		[ERData("Screens", "PopUp", typeof(GameObject))]
		POP_UP,
		[ERData("Screens", "ResultScreenStandAlone", typeof(GameObject))]
		RESULT_SCREEN,
		[ERData("Screens", "TermsOfUse", typeof(GameObject))]
		TERMS_OF_USE,
		[ERData("Screens", "Tutorial", typeof(GameObject))]
		TUTORIAL,
		[ERData("Screens", "WhiteFade", typeof(GameObject))]
		WHITE_FADE
	}

	/// <summary>
	/// Who asks for a time scale. A request of a lower priority than the one held is ignored.
	/// </summary>
	public enum TIME_SCALE_SETTER
	{
		NONE = 0,
		GAMEPLAY = 1,
		TUTORIAL = 2,
		PAUSE_MENU = 3,
		START_LEVEL = 4
	}

	public enum TUTORIAL
	{
		BASIC_MOVE = 0,
		BASIC_ATTACK = 1,
		COMBO_STREAK = 2,
		ORBS = 3,
		PROTECTOR = 4,
		SIGNATURE_MOVE = 5,
		MASK = 6
	}

	/// <summary>
	/// The name the hero's rig bones start with: a special edition uses its base hero's rig.
	/// </summary>
	public static string Prepend(this HEROES aHero)
	{
		switch (aHero)
		{
			case HEROES.TAHU_FIRE_SPECIAL:
				return HEROES.TAHU_FIRE.ToRData().name;
			case HEROES.KOPAKA_ICE_SPECIAL:
				return HEROES.KOPAKA_ICE.ToRData().name;
			case HEROES.ONUA_EARTH_SPECIAL:
				return HEROES.ONUA_EARTH.ToRData().name;
			default:
				return aHero.ToRData().name;
		}
	}

	/// <summary>
	/// The id of the last level of an element's map: four levels per element, five Ruined City stages.
	/// </summary>
	public static int GetHighestMapLevel(ELEMENTS aElement)
	{
		return aElement == ELEMENTS.RUINED_CITY ? 5 : 4;
	}

	/// <summary>
	/// The start of the scene names of an element's levels ("Fire" gives Fire01 ... Fire04 and
	/// FireEndless).
	/// </summary>
	public static string GetLevelName(ELEMENTS aElement)
	{
		return aElement.ToRData().name;
	}
}
