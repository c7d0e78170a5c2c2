/*
 * Three data records that configure map actors. Interaction.Init, Shrine.Init and ResObject.Init
 * each copy one of these into their own fields. Each record carries display and sound keys, an
 * action name with string parameters, and the UseInteract flag. Shrine and resource records also
 * carry an EP cost and outcome settings.
 */
using UnityEngine;

public class InteractionInfo : DataItemInfo
{
    public string name;
    public string BornSound;
    public string InteractSound;
    public string prefab;

    public string target;
    /// <summary>
    /// Interaction uses element 0 as the quest target name in its panel text and in quest lookups.
    /// LevelQuestManager.AddQuest reads it by quest type.
    /// </summary>
    public string[] targetPara;
    public string successAction;
    /// <summary>
    /// For "GetItemFromGroup", the first two entries are passed on. Any other action gets the whole
    /// array through DoAction.
    /// </summary>
    public string[] successActionPara;

    public string NameIds;
    public string DesIds;
    public bool UseInteract;

    public InteractionInfo()
	{

	}
}

public class ShrineInfo : DataItemInfo
{
    public string name;
    public string prefab;
    public string BornSound;
    public string InteractSound;
    public int epCost;
    public string tributeItem;
    /// <summary>
    /// Both rates are handed to the shrine panel unchanged. The panel turns them into the success
    /// fraction that comes back to Shrine.CheckAction.
    /// </summary>
    public float baseRate;
    public float ratePerItem;
    public string succAction;
    public string[] succActionPara;
    public string failAction;
    public string[] failActionPara;

    public string NameIds;
    public string DesIds;
    public bool UseInteract;

    public ShrineInfo()
	{

	}
}

public class ResInfo : DataItemInfo
{
    public string name;
    public string prefab;
    public string BornSound;
    public string InteractSound;
    public int epCost;
    public string type;
    /// <summary>
    /// Each key is an ItemInfo key and each val is the count needed. ResObject.SetNeedProp copies
    /// them into parallel arrays.
    /// </summary>
    public StrIntPair[] needItemList;
    /// <summary>
    /// ResObject succeeds when a roll from 0 to 99 is greater than this value, so higher means
    /// harder.
    /// </summary>
    public int difficulty;

    public string failAction;
    public string[] failActionPara;
    public string succAction;
    public string[] succActionPara;

    public string NameIds;
    public string DesIds;
    public bool UseInteract;

    public ResInfo()
	{

	}

    /// <summary>
    /// Resolves the item key of entry index to an id and then to its ItemInfo. index must be within
    /// needItemList.
    /// </summary>
    public ItemInfo GetNeedItemInfo(int index)
    {
        int id = DataManager.Instance.GetId<ItemInfo>(needItemList[index].key);
        return DataManager.Instance.GetData<ItemInfo>(id);
    }
}
