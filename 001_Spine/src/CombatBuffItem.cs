/*
 * Holds one serialized combat buff record and turns it into a CombatBuffInfo in GetInfo by
 * assigning each field to its counterpart.
 */
using System;

[Serializable]
public class CombatBuffItem : DataItem {

    public string buffGroup;
    public string BuffSFX;
    public string BuffEffect;
    public int priority;
    public string icon;
    public int maxStack;
    public string counterBuff;
    public string action;
    public StrStrPair actionPara;
    public string Name;

    protected override DataItemInfo GetInfo() {
        CombatBuffInfo info = new CombatBuffInfo();
        info.buffGroup = buffGroup;
        info.BuffSFX = BuffSFX;
        info.BuffEffect = BuffEffect;
        info.priority = priority;
        info.icon = icon;
        info.maxStack = maxStack;
        info.counterBuff = counterBuff;
        info.action = action;
        // actionPara is assigned directly rather than rebuilt, unlike the array fields that other
        // items in this set copy element by element.
        info.actionPara = actionPara;
        info.Name = Name;
        return info;
    }
}
