/*
 * Pairs a string key with a value of any type for one analytics event.
 */
using System;
using UnityEngine;

public class AnalyticeEventParam
{
    public string key;
    public System.Object obj;
    public AnalyticeEventParam(string k, System.Object o)
    {
        key = k;
        obj = o;
    }
}
