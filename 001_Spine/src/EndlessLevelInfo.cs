/*
 * A data record whose GetLevelInfo draws a random id from levelGroup and returns the matching
 * LevelInfo from DataManager.
 */
using UnityEngine;

public class EndlessLevelInfo : DataItemInfo
{
    public Group levelGroup;

    public EndlessLevelInfo()
	{

	}
    public LevelInfo GetLevelInfo()
    {
        // RandomPick also moves the drawn id to the front of the group's pool. This does not
        // change the odds of later draws.
        int id = levelGroup.RandomPick();
        return DataManager.Instance.GetData<LevelInfo>(id);
    }
}
