/*
 * Plain data holder for one combat buff's fields, with no behaviour of its own.
 */
using UnityEngine;

public class CombatBuff
{
    public string key;
    public string buffType;
    public int priority;
    public int remainStack;

    public string buffActionPara;
    public float buffPara;
    public int buffPara2;

    public string icon;
    public string buffGroup;
    public string counterBuff;
}
