/*
 * Turns a serialized shrine record into a ShrineInfo: tribute item, base and per-item rates,
 * success and fail actions with parameters, text ids and sounds. Both parameter arrays are copied
 * into new arrays.
 */
using System;

[Serializable]
public class ObjectShrineItem : DataItem
{


    public string prefab;
    public string BornSound;
    public string InteractSound;
    public int epCost;

    public string tributeItem;
    public float baseRate;
    public float ratePerItem; 
    public string succAction;
    public string[] succActionPara;
    public string failAction;
    public string[] failActionPara;  
    public string NameIds;
    public string DesIds;
    public bool UseInteract;


    protected override DataItemInfo GetInfo()
    {
        
        ShrineInfo info = new ShrineInfo();
        // The info's name is the record's key.
        info.name = key;
        info.prefab = prefab;
        info.BornSound = BornSound;
        info.InteractSound = InteractSound;
        info.epCost = epCost;
        info.tributeItem = tributeItem;
        // The two rates are stored separately, and they are not combined into one chance here.
        info.baseRate = baseRate;
        info.ratePerItem = ratePerItem;
        info.succAction = succAction;
        info.failAction = failAction;
        info.NameIds = NameIds;
        info.DesIds = DesIds;
        info.UseInteract = UseInteract;
               

        // Both parameter arrays must be non-null, since their Length is read before copying.
        info.succActionPara = new string[succActionPara.Length];
        for (int i=0; i<succActionPara.Length; i++)
        {
            info.succActionPara [i] = succActionPara [i];
        }

        info.failActionPara = new string[failActionPara.Length];
        for (int i=0; i<failActionPara.Length; i++)
        {
            info.failActionPara [i] = failActionPara [i];
        }
        return info;
    }
}
