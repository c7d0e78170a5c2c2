/*
 * Holds one serialized item record. GetInfo returns an ItemInfo holding the same values, including
 * the base use action and three levelled use-action and parameter pairs.
 */
using System;

[Serializable]
public class ItemItem : DataItem {

    public string ItemName;
    public string ItemDes;
    public int maxStack;
    public string iconName;
    public string useAction;
    public string actionPara;
    public bool needTarget;
    public string Lv1UseAction;
    public string Lv1ActionPara;
    public string Lv2UseAction;
    public string Lv2ActionPara;
    public string Lv3UseAction;
    public string Lv3ActionPara;

    /// <summary>
    /// Action parameters stay as single unparsed strings here, unlike RelicsItem, which splits its
    /// parameter string on commas.
    /// </summary>
    protected override DataItemInfo GetInfo() {
        return new ItemInfo{
            ItemName = ItemName,
            ItemDes = ItemDes,
            maxStack = maxStack,
            iconName = iconName,
            useAction = useAction,
            actionPara = actionPara,
            needTarget = needTarget,
            Lv1UseAction = Lv1UseAction,
            Lv1ActionPara = Lv1ActionPara,
            Lv2UseAction = Lv2UseAction,
            Lv2ActionPara = Lv2ActionPara,
            Lv3UseAction = Lv3UseAction,
            Lv3ActionPara = Lv3ActionPara
        };
    }

}
