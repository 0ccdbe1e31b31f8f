/*
 * Serializable holder for a list of WaveData entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class EnemyGroupData 
{
	public List<WaveData> m_EnemyRDataList;
}
