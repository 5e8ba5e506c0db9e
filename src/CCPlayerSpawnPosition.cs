using UnityEngine;

public class CCPlayerSpawnPosition : CCObject
{
	public CCPlayerSpawnPosition()
	{
	}
}
