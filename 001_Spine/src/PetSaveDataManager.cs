/*
 * Stores and loads per-pet progress, the chosen pet, achievement counters and tutorial flags with
 * ES2. Every key is _savePath followed by a fixed name. The constructor takes the pet list from
 * DataManager and fills each entry from saved data. Every save of a pet's progress refreshes that
 * entry and re-sorts the whole list. Pet eggs are not stored here: they read and change
 * SaveDataManager's food total.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PetSaveDataManager
{
    /// <summary>
    /// Prefix joined directly to every key, for example prefix + "PetDataItem" + petID.
    /// </summary>
    private string _savePath;
    /// <summary>
    /// Shared PetInfo objects that are updated in place. Their order changes on every refresh.
    /// </summary>
    public List<PetInfo> petInfoList;

    public PetSaveDataManager(string savePath)
    {
        _savePath = savePath;

        petInfoList = DataManager.Instance.GetAllPetInfo();
        LoadPetEgg();
        RefreshPetList();
    }

    /// <summary>
    /// Reads the food total; there is no separate egg count.
    /// </summary>
    public int PetEgg
    {
        get { return SaveDataManager.Instance.TotalFood; }
    }

    /// <summary>
    /// num goes straight to ChangeFood, so its sign decides whether food is added or spent there.
    /// </summary>
    public void ChangePetEggNum(int num)
    {
        SavePetEgg(num);
    }

    private void SavePetEgg(int num)
    {
        SaveDataManager.Instance.ChangeFood(num);
    }

    private void LoadPetEgg()
    {
       
    }

    /// <summary>
    /// A null or empty id refreshes every pet; otherwise only that pet is refreshed. An unknown id
    /// refreshes nothing. The sort runs in every case.
    /// </summary>
    private void RefreshPetList(string petID = null)
    {
        if (string.IsNullOrEmpty(petID))
        {
            for (int i = 0; i < petInfoList.Count; i++)
            {
                RefreshPetListItem(petInfoList[i]);
            }
        }
        else
        {
            PetInfo pinfo = GetInfoFromListByID(petID);
            if (pinfo!= null)
            {
                RefreshPetListItem(pinfo);
            }
        }
        // The order is owned pets first, then more stars, then more exp, then ascending id. canUse
        // true compared with false gives 1, and negating it puts owned pets ahead.
        petInfoList.Sort((PetInfo left, PetInfo right) =>
        {
            int c = 0;
            if (c == 0)
            {
                // 0 -1 true 1
                c = -left.canUse.CompareTo(right.canUse);
                if (c == 0)
                {
                    c = -left.curStar.CompareTo(right.curStar);

                    if (c == 0)
                    {
                        c = -left.curExp.CompareTo(right.curExp);

                        if (c == 0)
                        {
                            c = left.id.CompareTo(right.id);
                        }
                    }
                }
            }

            return c;
        });
    }

    /// <summary>
    /// A pet without a save record is shown as unowned with star -1.
    /// </summary>
    private void RefreshPetListItem(PetInfo info)
    {
        var dataItem = GetPetDataItem(info.PetId); // PetInfoSaveData
        if (dataItem != null)
        {
            // 属性需要根据星的高低来计算
            info.SetDataForUI(dataItem.curStar, dataItem.curExp);
        }
        else
        {
            info.SetDataForUI(-1, 0);
        }
    }

    /// <summary>
    /// Linear search; returns null when no pet has this id.
    /// </summary>
    public PetInfo GetInfoFromListByID(string petID)
    {
        for (int i = 0; i < petInfoList.Count; i++)
        {
            if (petInfoList[i].PetId == petID)
                return petInfoList[i];
        }

        return null;
    }

    /// <summary>
    /// The first call for a pet creates a record at star 0 with exp 0, ignores addNum, and counts
    /// an unlock. Later calls add addNum and raise at most one star per call. With Lv0Exp 5, exp 4
    /// and addNum 3, exp becomes 7, the star becomes 1 and exp resets to 0, so the extra 2 are
    /// lost. petID must be in petInfoList once its record exists.
    /// </summary>
    public void SavePetDataItem(string petID,int addNum = 1)
    {
        string savePetDataItemPath = _savePath + "PetDataItem" + petID;
        PetInfo petInfo = GetInfoFromListByID(petID);

        SavePetDataItem savePetDataItem = null;
        if (ES2.Exists(savePetDataItemPath))//只有获得该宠物的时候才加
        {
            savePetDataItem = GetPetDataItem(petID);
            savePetDataItem.curExp += addNum;
            int starMaxExp = 0;
            // Stars above 4 leave the threshold at 0.
            switch (savePetDataItem.curStar)
            {
                case 0:
                    starMaxExp = petInfo.Lv0Exp; break;
                case 1:
                    starMaxExp = petInfo.Lv1Exp; break;
                case 2:
                    starMaxExp = petInfo.Lv2Exp; break;
                case 3:
                    starMaxExp = petInfo.Lv3Exp; break;
                case 4:
                    starMaxExp = petInfo.Lv4Exp; break;
            }
            // Reaching or passing the threshold levels up, below MaxStar only. At MaxStar, exp is
            // kept and the max-pet count goes up.
            if (savePetDataItem.curStar < petInfo.MaxStar && savePetDataItem.curExp >= starMaxExp)
            {
                savePetDataItem.curStar += 1;
                // Exp is kept only when this star step reaches MaxStar. That step also raises the
                // max-pet counter exactly once, because later calls fail the curStar < MaxStar
                // test.
                if (savePetDataItem.curStar < petInfo.MaxStar)
                {
                    savePetDataItem.curExp = 0;
                }
                else
                {
                    SaveAchiveMaxPet();
                }
            }
           
        }
        else
        {
            savePetDataItem = new SavePetDataItem();//不存在则存一个新的
            savePetDataItem.petID = petID;
            savePetDataItem.curExp = 0;
            savePetDataItem.curStar = 0;

            //new pet  this way to update petachievement because have no unlock petevent try to check
            SaveAchiveUnlockPet();
        }
        // The record is written before the refresh, which reads it back from storage.
        ES2.Save<SavePetDataItem>(savePetDataItem, savePetDataItemPath);

        RefreshPetList(petID);
    }

    /// <summary>
    /// Returns null when the pet has no saved record. Callers use this to tell an unowned pet.
    /// </summary>
    public SavePetDataItem GetPetDataItem(string petID)
    {
        string path = _savePath + "PetDataItem" + petID;

        if (ES2.Exists(path))
        {
            return ES2.Load<SavePetDataItem>(path);
        }
        return null;
    }

    /// <summary>
    /// "CurWithPet" stores the chosen pet's id. Deleting it makes LoadCurOptionPet return null.
    /// </summary>
    public void DeleteCurOptionPet()
    {
        string path = _savePath + "CurWithPet";
        if (ES2.Exists(path))
        {
            ES2.Delete(path);
        }
    }

    public void SaveCurOptionPet(string petID)
    {
        string path = _savePath + "CurWithPet";
        ES2.Save<string>(petID, path);
    }

    public string LoadCurOptionPet()
    {
        string path = _savePath + "CurWithPet";
        if (ES2.Exists(path))
        {
            return ES2.Load<string>(path);
        }
        return null;
    }

    /// <summary>
    /// Raises the saved unlock count by one, starting from 0 when absent, then asks GameManager to
    /// re-check pet achievements.
    /// </summary>
    private void SaveAchiveUnlockPet()
    {
        string path = _savePath + "CurUnlockPetCount";
        int curNum = 0;
        if (ES2.Exists(path))
        {
            curNum = ES2.Load<int>(path);
        }
        curNum++;
        ES2.Save<int>(curNum, path);

        GameManager.Instance.CheckPetAchievement();
    }

    /// <summary>
    /// Returns 0 when no pet has been unlocked yet.
    /// </summary>
    public int LoadAchiveUnlockPet()
    {
        string path = _savePath + "CurUnlockPetCount";
        int curNum = 0;
        if (ES2.Exists(path))
        {
            curNum = ES2.Load<int>(path);
        }
        return curNum;
    }

    /// <summary>
    /// Same counting as the unlock counter, but for pets that reached MaxStar.
    /// </summary>
    public void SaveAchiveMaxPet()
    {
        string path = _savePath + "CurMaxPetCount";
        int curNum = 0;
        if (ES2.Exists(path))
        {
            curNum = ES2.Load<int>(path);
        }
        curNum++;
        ES2.Save<int>(curNum, path);
        GameManager.Instance.CheckPetAchievement();
    }
    public int LoadAchiveMaxPet()
    {
        string path = _savePath + "CurMaxPetCount";
        int curNum = 0;
        if (ES2.Exists(path))
        {
            curNum = ES2.Load<int>(path);
        }
        return curNum;
    }

    /// <summary>
    /// Only the presence of the key matters. The load checks that the key exists, not the stored
    /// bool.
    /// </summary>
    public void SavePetTutorialFinish(string tutorialKey)
    {
        string path = _savePath + "Tutorial" + tutorialKey;
        ES2.Save<bool>(true, path);
    }

    public bool LoadPetTutorialFinish(string tutorialKey)
    {
        string path = _savePath + "Tutorial" + tutorialKey;
        return ES2.Exists(path);
    }
}
