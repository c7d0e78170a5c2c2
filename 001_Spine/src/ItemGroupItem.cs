/*
 * Builds an ItemGroupInfo from the serialized key and count list. It also resolves each distinct
 * item key into a full ItemInfo through DataManager, so ItemInfo data must be loaded before
 * GetInfo runs. StrStrIntPair is a plain type, key and value triple.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StrStrIntPair {
    public string type;
    public string key;
    public int val;

    public StrStrIntPair(string t, string k, int v) {
        type = t; key = k; val = v;
    }
}

[Serializable]
public class ItemGroupItem : DataItem {

    public StrIntPair[] itemlist;

    protected override DataItemInfo GetInfo() {
        ItemGroupInfo info = new ItemGroupInfo();
        info.group = Group.GetGroupFromStrIntPairArray<ItemInfo>(itemlist);
        //get full itemInfo
        List<string> itemKeyList = new List<string>();
        // Keys are de-duplicated in first-seen order; for example [(potion,2),(bomb,1),(potion,5)]
        // gives [potion,bomb] and an itemInfo array of length 2.
        foreach (StrIntPair pair in itemlist) {
            if (!itemKeyList.Contains(pair.key)) itemKeyList.Add(pair.key);
        }
        info.itemInfo = new ItemInfo[itemKeyList.Count];
        for (int i = 0; i < info.itemInfo.Length; i++) {
            int id = DataManager.Instance.GetId<ItemInfo>(itemKeyList[i]);
            ItemInfo item = DataManager.Instance.GetData<ItemInfo>(id);
            info.itemInfo[i] = item;
        }

        return info;
    }
}
