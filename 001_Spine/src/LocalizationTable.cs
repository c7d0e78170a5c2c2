/*
 * A ScriptableObject that holds serialized key/text pairs. Build turns them into a dictionary,
 * which the indexer reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LocalizationTable : ScriptableObject
{
    [Serializable]
	public class LocalizationPair
	{
        public LocalizationPair(string k, string t) { key = k; text = t; }

		public string key;
		public string text;
	}

	public LocalizationPair[] _content;
    public void Build()
    {
        _contentTable = new Dictionary<string, string>();
        foreach (var pair in _content)
        {
            // Dictionary.Add throws on a duplicate key.
            _contentTable.Add(pair.key, pair.text);
        }
    }

    public string this[string key]
    {
        get
        {
            String val = null;
            // Build must run before this is used. A missing key returns the key itself, so a
            // lookup of an absent "title" gives "title".
            return _contentTable.TryGetValue(key, out val) ? val : key;
        }
    }

    Dictionary<string, string> _contentTable;

}
