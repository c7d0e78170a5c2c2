/*
 * Turns a serialized trap record into a TrapInfo. The record holds a condition type, a base
 * difficulty with a per-level increase, and two success and two fail actions, each with its own
 * parameter array. All four parameter arrays are copied into new arrays, so the info owns its
 * lists.
 */
using System;

[Serializable]
public class ObjectTrapItem : DataItem

{
    public string prefab;
    public string BornSound;
    public string InteractSound;
    public int epCost;

    public string ConditionType;
    public int DifficultyBase;
    public int DifficultyPerLevel;
    public string SuccessAction;
    public string[] SuccessActionPara;
    public string SuccessAction2;
    public string[] SuccessActionPara2;
    public string FailAction;
    public string[] FailActionPara;
    public string FailAction2;
    public string[] FailActionPara2;
    public string NameIds;
    public string DesIds;
    public bool UseInteract;


    protected override DataItemInfo GetInfo()
    {
        

        TrapInfo info = new TrapInfo ();
        // The key goes into info.key rather than info.name.
        info.key = key;
        info.prefab = prefab;
        info.BornSound = BornSound;
        info.InteractSound = InteractSound;
        info.epCost = epCost;
        info.ConditionType = ConditionType;
        // The base and per-level difficulty are kept as two integers; how they combine with a
        // level is left to whatever reads TrapInfo.
        info.DifficultyBase = DifficultyBase;
        info.DifficultyPerLevel = DifficultyPerLevel;
        info.SuccessAction = SuccessAction;
        info.SuccessAction2 = SuccessAction2;
        info.FailAction = FailAction;
        info.FailAction2 = FailAction2;
        info.NameIds = NameIds;
        info.DesIds = DesIds;
        info.UseInteract = UseInteract;
               

        // All four arrays must be non-null: if any one is null, reading its Length throws partway
        // through and no TrapInfo is returned.
        info.SuccessActionPara = new string[SuccessActionPara.Length];
        for (int i=0; i<SuccessActionPara.Length; i++)
        {
            info.SuccessActionPara [i] = SuccessActionPara [i];
        }
        info.SuccessActionPara2 = new string[SuccessActionPara2.Length];
        for (int i=0; i<SuccessActionPara2.Length; i++)
        {
            info.SuccessActionPara2 [i] = SuccessActionPara2 [i];
        }


        info.FailActionPara = new string[FailActionPara.Length];
        for (int i=0; i<FailActionPara.Length; i++)
        {
            info.FailActionPara [i] = FailActionPara [i];
        }
        info.FailActionPara2 = new string[FailActionPara2.Length];
        for (int i=0; i<FailActionPara2.Length; i++)
        {
            info.FailActionPara2 [i] = FailActionPara2 [i];
        }
        return info;
    }
}
