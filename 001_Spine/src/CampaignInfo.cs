/*
 * Maps a level index to a level name: LevelList in order, then FillingLevels repeating, so with 3
 * listed and 2 filler, index 6 gives FillingLevels[1].
 */
using UnityEngine;

public class CampaignInfo:DataItemInfo
{
    public  string[] LevelList;
    public string[] FillingLevels;
    public string tileSet;

    public string GetCurrentLevel(int index)
    {
        if (index < LevelList.Length)
        {
            return LevelList[index];
        }
        else
        {
            index -= LevelList.Length;
            return FillingLevels[index%FillingLevels.Length];
        }
    }
}
