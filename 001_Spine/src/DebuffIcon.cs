/*
 * Serializable pairing of a debuff name with its icon object.
 */
using UnityEngine;

[System.Serializable]
public class DebuffIcon 
{
    public string name;
    public GameObject icon;
}
