/*
 * A data record whose GetExitInfo draws a random id from group and returns the matching ExitInfo
 * from DataManager.
 */
using UnityEngine;

public class ObjectGroupInfo : DataItemInfo
{
    public Group group;
    public ObjectGroupType objectGroupType;
    public ObjectGroupInfo()
	{

	}
    public ExitInfo GetExitInfo()
    {
        int id = group.RandomPick();
        return DataManager.Instance.GetData<ExitInfo>(id);
    }
}
