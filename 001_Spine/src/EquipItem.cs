/*
 * Carries one serialized equipment record. GetInfo builds an EquipInfo with an object initializer
 * that passes on durability, part, icon, durability loss type and two function name and parameter
 * pairs unchanged.
 */
using System;

[Serializable]
public class EquipItem : DataItem {

    public int durability;
    public string part;
    public string iconName;
    public string duraLossType;
    public string function1;
    public float fun1Para1;
    public string function2;
    public float fun2Para1;

    protected override DataItemInfo GetInfo() {
        return new EquipInfo{
            durability = durability,
            part = part,
            iconName = iconName,
            duraLossType = duraLossType,
            function1 = function1,
            fun1Para1 = fun1Para1,
            function2 = function2,
            fun2Para1 = fun2Para1
        };
    }



}
