/*
 * Serializable string pair, used as an effect key and its parameter.
 */
using System;
using UnityEngine;

[Serializable]
public class StrStrPair {
	public string key;
	public string	val;

	public StrStrPair(string k, string v){
		key = k;
		val	= v;
	}
}
