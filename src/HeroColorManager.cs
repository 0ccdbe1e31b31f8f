/*
 * ScriptableObject asset holding six colour lists, returned by casting a hero enum to an index
 * into a lazily built list.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class HeroColorManager : ScriptableObject 
{
    public List<Color> m_Tahu_Fire;
    public List<Color> m_Kopaka_Ice;
    public List<Color> m_Onua_Earth;
    public List<Color> m_Gali_Water;
    public List<Color> m_Pohatu_Stone;
    public List<Color> m_Lewa_Jungle;
   
    public List<List<Color>> mAllHeroesColors;

    public List<Color> GetColorListByHero(GameEnums.HEROES aHero)
    {
        if (mAllHeroesColors == null)
        {
            // Built once and cached, so later field reassignments go unseen; indices 6–8 repeat
            // the first three lists, so index 7 returns m_Kopaka_Ice.
            mAllHeroesColors = new List<List<Color>>() { m_Tahu_Fire, m_Kopaka_Ice, m_Onua_Earth, m_Gali_Water, m_Pohatu_Stone, m_Lewa_Jungle, m_Tahu_Fire, m_Kopaka_Ice, m_Onua_Earth };
        }

        return mAllHeroesColors[(int)aHero];
    }
    
}
