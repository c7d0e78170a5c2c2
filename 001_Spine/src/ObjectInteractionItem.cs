/*
 * Turns a serialized interaction object record into an InteractionInfo. The record names a target
 * with parameters and a success action with parameters, and both parameter arrays are copied into
 * new arrays.
 */
using System;

[Serializable]
public class ObjectInteractionItem : DataItem {

    public string prefab;
    public string BornSound;
    public string InteractSound;
    public string target;
    public string[] targetPara;
    public string successAction;
    public string[] successActionPara;
    public string NameIds;
    public string DesIds;
    public bool UseInteract;

    protected override DataItemInfo GetInfo() {

        InteractionInfo info = new InteractionInfo();

        // The info's name is the record's key.
        info.name = key;
        info.prefab = prefab;

        info.BornSound = BornSound;
        info.InteractSound = InteractSound;

        info.target = target;
        info.successAction = successAction;

        info.NameIds = NameIds;
        info.DesIds = DesIds;
        info.UseInteract = UseInteract;

        // Both parameter arrays are copied element by element; either one being null throws when
        // Length is read, and no info is returned.
        info.targetPara = new string[this.targetPara.Length];
        for (int i = 0; i < this.targetPara.Length; i++) {
            info.targetPara[i] = this.targetPara[i];
        }

        info.successActionPara = new string[this.successActionPara.Length];
        for (int i = 0; i < this.successActionPara.Length; i++) {
            info.successActionPara[i] = this.successActionPara[i];
        }
        return info;
    }

}
