/*
 * Serializable string key paired with an integer value, both set through the constructor.
 */
using System;
using UnityEngine;

[Serializable]
public class StrIntPair
{
	public string key;
	public int val;

	public StrIntPair(string k, int v)
	{
		key = k;
		val = v;
	}
}
