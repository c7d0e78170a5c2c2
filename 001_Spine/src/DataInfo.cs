/*
 * Plain data record pairing an integer id with a string key.
 */
using UnityEngine;

public class DataInfo 
{
	public int id;
	public string key;
}
