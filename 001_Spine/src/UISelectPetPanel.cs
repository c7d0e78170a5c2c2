using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pet list: one UISelectPetItem per pet, in PetSaveDataManager's order. The chosen pet's stats are
/// shown; an owned pet can be taken along, and an egg hatches the chosen pet or, once hatched,
/// feeds it. A new pet is revealed on UIOpenPetResult.
/// </summary>
public class UISelectPetPanel : UIPanel
{
    public Transform tran_grid;
    public Text NameText;
    public Text DesText;
    public Text HpText;
    public Text EpText;
    public Text AtkText;
    public Text DefText;
    public Text MagicDefText;
    public Text EggText;
    public GameObject obj_take;

    private List<UISelectPetItem> _itemList = new List<UISelectPetItem>();
    private string _curChooseId;

    void Awake()
    {
        // The same PetInfo rows as DataManager.GetAllPetInfo, with the save's stars, owned first.
        List<PetInfo> petList = SaveDataManager.PetSaveManager.petInfoList;
        for (int i = 0; i < petList.Count; i++)
        {
            GameObject newPetItem = Instantiate(GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("UISelectPetItem"));
            newPetItem.transform.SetParent(tran_grid, false);
            UISelectPetItem petItem = newPetItem.GetComponent<UISelectPetItem>();
            petItem.IniPetItem(petList[i], ChoosePet);
            _itemList.Add(petItem);
        }

        // The pet taken along is chosen first, else the first in the list.
        _curChooseId = SaveDataManager.PetSaveManager.LoadCurOptionPet();
        if (_curChooseId == null)
        {
            _curChooseId = petList[0].PetId;
        }
        RefreshPanel();

        GameEventDispatcher.Instance.Register(EventNames.CloseOpenPetResult, CloseOpenPetResult, 200);
    }

    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.CloseOpenPetResult, CloseOpenPetResult);
    }

    void ChoosePet(string petID, bool state)
    {
        _curChooseId = petID;
        RefreshPanel();
    }

    /// <summary>
    /// Hatching re-sorts the pet list, so each item is refreshed with the pet now at its index.
    /// </summary>
    void RefreshPanel()
    {
        List<PetInfo> petList = SaveDataManager.PetSaveManager.petInfoList;
        string takeId = SaveDataManager.PetSaveManager.LoadCurOptionPet();
        for (int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].RefreshPetItem(petList[i]);
            _itemList[i].name = petList[i].PetId;
            _itemList[i].SetItemChoose(petList[i].PetId == _curChooseId);
            _itemList[i].SetItemPick(petList[i].PetId == takeId);
        }

        PetInfo info = SaveDataManager.PetSaveManager.GetInfoFromListByID(_curChooseId);
        NameText.text = L10n.Table[info.NameIds];
        DesText.text = L10n.Table[info.DesIds];
        HpText.text = "" + info.showHp;
        EpText.text = "" + info.showEP;
        AtkText.text = "" + info.showAtk;
        DefText.text = "" + info.showDef;
        MagicDefText.text = "" + info.showMagicDef;
        EggText.text = "" + SaveDataManager.PetSaveManager.PetEgg;
        obj_take.SetActive(info.canUse);
    }

    /// <summary>
    /// Takes the chosen owned pet along; taking the pet that is already along leaves it at home.
    /// </summary>
    public void ClickTakePet()
    {
        PetInfo info = SaveDataManager.PetSaveManager.GetInfoFromListByID(_curChooseId);
        if (!info.canUse)
            return;

        if (SaveDataManager.PetSaveManager.LoadCurOptionPet() == _curChooseId)
        {
            SaveDataManager.PetSaveManager.DeleteCurOptionPet();
        }
        else
        {
            SaveDataManager.PetSaveManager.SaveCurOptionPet(_curChooseId);
        }

        GameEventDispatcher.Instance.Call(EventNames.UpdateChoosePet, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
        RefreshPanel();
    }

    /// <summary>
    /// One egg hatches the chosen pet, or gives a hatched pet one exp; a pet at its top star takes
    /// no more.
    /// </summary>
    public void ClickHatch()
    {
        PetInfo info = SaveDataManager.PetSaveManager.GetInfoFromListByID(_curChooseId);
        if (info.maxLevel)
            return;

        if (SaveDataManager.PetSaveManager.PetEgg <= 0)
        {
            UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_not_enough_material"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
            return;
        }

        bool isNew = !info.canUse;
        SaveDataManager.PetSaveManager.ChangePetEggNum(-1);
        SaveDataManager.PetSaveManager.SavePetDataItem(_curChooseId);

        if (isNew)
        {
            GameObject obj = UIManager.Instance.DisplayUI(UINames.UI_OPEN_PET);
            UIOpenPetResult result = obj.GetComponent<UIOpenPetResult>();
            result.Ini(GameManager.myLoadedAssetBundle.LoadAsset<Texture2D>(info.PetImage));
        }

        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownBuilding, new EventArgs());
        RefreshPanel();
    }

    bool CloseOpenPetResult(EventArgs args)
    {
        RefreshPanel();
        return false;
    }
}
