/*
 * Turns a serialized resource object record into a ResInfo. The record holds its required items, a
 * difficulty and separate success and fail actions with parameters. Every list is rebuilt into a
 * new array, so the info holds none of this item's arrays.
 */
using System;

[Serializable]
public class ObjectResItem : DataItem

{
    
    public string prefab;
    public string BornSound;
    public string InteractSound;
    public int epCost;

    public string type;
    public StrIntPair[] needItemList;
    public int difficulty;
    public string succAction;
    public string[] succActionPara;
    public string failAction;
    public string[] failActionPara;
    public string NameIds;
    public string DesIds;
    public bool UseInteract;  


    protected override DataItemInfo GetInfo()
    {
        
        ResInfo info = new ResInfo ();
        // The info's name is the record's key.
        info.name = key;
        info.prefab = prefab;
        info.BornSound = BornSound;
        info.InteractSound = InteractSound;
        info.epCost = epCost;
        info.type = type;
        // Difficulty is passed on as is; no check against it happens here.
        info.difficulty = difficulty;
        info.succAction = succAction;
        info.failAction = failAction;
        info.NameIds = NameIds;
        info.DesIds = DesIds;
        info.UseInteract = UseInteract;
               
        // Each required item becomes a new StrIntPair built from the source key and val.
        info.needItemList = new StrIntPair[needItemList.Length];
        for (int i=0; i<needItemList.Length; i++)
        {
            info.needItemList[i] = new StrIntPair (needItemList [i].key, needItemList[i].val);
        }


        // Success and fail parameters are copied separately; needItemList, succActionPara and
        // failActionPara must all be non-null, since their Length is read.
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
