/*
 * Turns a serialized campaign record into a CampaignInfo through the GetInfo override. It copies
 * the tile set name and both level name lists into new arrays, so the info keeps its own arrays
 * rather than this item's.
 */
using UnityEngine;
using System;


[Serializable]
public class CampaignItem : DataItem {

    public string[] LevelList;
    public string[] FillingLevels;
    public string tileSet;

    protected override DataItemInfo GetInfo() {
        CampaignInfo info = new CampaignInfo ();

        info.tileSet = tileSet;

        info.LevelList = new string[this.LevelList.Length];
        for (int i=0; i<this.LevelList.Length; i++) {
            info.LevelList [i] = this.LevelList [i];
        }
        info.FillingLevels = new string[this.FillingLevels.Length];
        for (int i = 0; i < FillingLevels.Length; i++) {
            info.FillingLevels[i] = FillingLevels[i];
        }
        return info;
    }

}
