/*
 * Turns a serialized prop record into a PropInfo: prefab, sounds, ep cost, two actions with
 * parameter arrays, text ids and the interact flag.
 */
using System;

[Serializable]
public class ObjectPropItem : DataItem

{

    public string prefab;
    public string BornSound;
    public string InteractSound;
    public int epCost;

    public string action;
    public string[] actionPara;
    public string action2;
    public string[] action2Para;

    public string NameIds;
    public string DesIds;
    public bool UseInteract;


    protected override DataItemInfo GetInfo()
    {


        PropInfo info = new PropInfo();
        // Like the trap item, this stores the key in info.key, where the enemy, resource, shrine
        // and interaction items use info.name.
        info.key = key;
        info.prefab = prefab;

        info.BornSound = BornSound;
        info.InteractSound = InteractSound;

        info.epCost = epCost;

        info.action = action;
        info.action2 = action2;

        info.NameIds = NameIds;
        info.DesIds = DesIds;
        info.UseInteract = UseInteract;
               

        // The two parameter arrays are copied into new arrays; both must be non-null.
        info.actionPara = new string[actionPara.Length];
        for (int i = 0; i < actionPara.Length; i++) {
            info.actionPara[i] = actionPara[i];
        }
        info.action2Para = new string[action2Para.Length];
        for (int i = 0; i < action2Para.Length; i++) {
            info.action2Para[i] = action2Para[i];
        }

        return info;

    }
}
