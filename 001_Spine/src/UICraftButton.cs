/*
 * Drives one slot in an item grid. It shows an icon, stars, a selection frame, a mark flag, and a
 * countdown between StartTime and EndTime that Update redraws each frame. Slots share selection
 * through the ChooseItem event. The icon is built in Awake from the bundle that StartGame stores
 * in GameManager.myLoadedAssetBundle before the scene switch. The icon's active state also serves
 * as the "slot holds an item" flag for CraftIsFinish, OnClick and IsShowIcon. PickUp turns a
 * finished craft into a saved product, and MarkItem adds or removes the item from the saved
 * in-game list.
 */
using System;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;


public class UICraftButton : MonoBehaviour
{
    [HideInInspector]
    public string ItemName;
    public SkeletonGraphic itemGraphic;
    public GameObject[] StarObj;
    public GameObject SelectImage;
    public GameObject MarkImage;
    public Text NeedTimeText;

    public DateTime StartTime;
    public DateTime EndTime;
    private int _starNum;
    private bool _isMark;
    private Image _iconImage;
    // Use this for initialization
    void Awake()
    {
        GameEventDispatcher.Instance.Register(EventNames.ChooseItem, OnChoseItem, 200);
        itemGraphic.gameObject.SetActive(false);
        var asset = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("IconImage");
        var go = Instantiate(asset);
        go.transform.SetParent(transform);
        go.transform.SetAsFirstSibling();

        go.transform.localPosition = new Vector3(0f, 0f, 0f);
        go.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        _iconImage = go.GetComponent<Image>();
        // The 0.7 icon scale is multiplied by this button's x scale, so a button at 0.5 gives an
        // icon at 0.35.
        _iconImage.gameObject.transform.localScale *= transform.localScale.x;
        if (NeedTimeText != null)
        {
            NeedTimeText.gameObject.transform.localPosition = new Vector3(0f, -55f, 0f);
        }
    }
    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.ChooseItem, OnChoseItem);
    }
    void Update()
    {
        if (NeedTimeText != null)
        {
            // Before StartTime the text shows the waiting string, during the craft it shows the
            // remaining time, and after EndTime it is blank.
            if (StartTime > DateTime.Now)
            {
                NeedTimeText.text = L10n.Table["ids_waiting"];
            }
            else if (EndTime > DateTime.Now)
            {
                TimeSpan t = EndTime - DateTime.Now;
                NeedTimeText.text = GetTimeStr((float)t.TotalSeconds);
            }
            else
            {
                NeedTimeText.text = string.Empty;
            }
        }
       
    }
    public void SetIconColor(bool canCraft)
    {
        if (canCraft)
        {
            _iconImage.color = Color.white;
        }
        else
        {
            _iconImage.color = Color.gray;
        }
    }
    public void SetItem(ItemInfo info)
    {
        SetName(info.key, info.iconName, false);
    }
    /// <summary>
    /// num is the count of stars lit from the first: with 3 star objects, num 2 shows the first two
    /// and hides the third.
    /// </summary>
    public void SetStar(int num)
    {
        _starNum = num;
        for (int i = 0; i < StarObj.Length; i++)
        {
            if (num > i)
            {
                StarObj[i].SetActive(true);
            }
            else
            {
                StarObj[i].SetActive(false);
            }
        }
    }
    public void SetName(string name, string iconName, bool isBlack = false)
    {
        ItemName = name;
        Sprite s = Resources.Load<Sprite>("Icon/" + iconName);
        _iconImage.sprite = s;
        var icon = _iconImage.gameObject.GetComponent<RectTransform>();
        // A missing sprite keeps the previous size and is logged, but the icon is still shown.
        if (s != null)
        {
            icon.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
        if (s == null)
        {
            Log.Error("Can not find: " + iconName);
        }
        _iconImage.gameObject.SetActive(true);

        if (isBlack)
        {
            _iconImage.color = Color.black;
        }
        else
        {
            _iconImage.color = Color.white;
        }
    }

    public void HideItem()
    {
        _iconImage.gameObject.SetActive(false);
        if (NeedTimeText != null)
        {
            NeedTimeText.gameObject.SetActive(false);
        }

        for (int i = 0; i < StarObj.Length; i++)
        {
            StarObj[i].SetActive(false);
        }
    }
    public void SetTime(DateTime start, float time)
    {
        StartTime = start;
        // A 90-second craft started now shows "1m" until fewer than 60 seconds remain.
        EndTime = StartTime.AddSeconds(time);

        NeedTimeText.text = GetTimeStr(time);
        _iconImage.gameObject.SetActive(true);
        NeedTimeText.gameObject.SetActive(true);
    }
    public void SetEndTime(DateTime time, OrderType type)
    {
        EndTime = time;
        _iconImage.gameObject.SetActive(true);
        NeedTimeText.gameObject.SetActive(true);
        var craftId = DataManager.Instance.GetId<CraftInfo>(ItemName);
        var craftData = DataManager.Instance.GetData<CraftInfo>(craftId);
        // StartTime is worked back from EndTime: a CraftTime of 60 at order speed 2 puts the start
        // 30 seconds before the end.
        StartTime = EndTime.AddSeconds(-craftData.CraftTime / SaveDataManager.Instance.GetOrderSpeed(type));
    }
    public string GetTimeStr(float t)
    {
        // Adding 1 rounds the seconds up, then each unit truncates: 59.5 gives "60s", 90 gives
        // "1m", and 7200 gives "2h".
        int i = (int)t + 1;
        if (i <= 60)
        {
            //>1秒
            return "" + i + "s";
        }
        else if (i <= 60 * 60)
        {
            //>1分钟
            return "" + i / 60 + "m";
        }
        else
        {
            //1小时以上
            return "" + i / 3600 + "h";
        }
    }
    public bool CraftIsFinish()
    {
        // A craft counts as finished only while the icon is shown, so a slot emptied by PickUp or
        // HideItem never reports done.
        if (EndTime <= DateTime.Now && _iconImage.gameObject.activeSelf)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void PickUp()
    {
        int searchId = DataManager.Instance.GetId<CraftInfo>(ItemName);
        var craftData = DataManager.Instance.GetData<CraftInfo>(searchId);
        // The product is saved with this slot's star count and a quantity of 1 before the slot is
        // cleared.
        SaveDataManager.Instance.AddProductItem(craftData.ProductItem, _starNum, 1);
        HideItem();
    }
    public bool IsMark()
    {
        return _isMark;
    }
    public int GetStar()
    {
        return _starNum;
    }
    public void MarkItem(bool save = true)
    {
        //超出仓库容量
        if (save && !_isMark && SaveDataManager.Instance.GetInGameItemCount() >= SaveDataManager.Instance.GamePackageCapacity)
        {
            Log.Debug("Out of capacity!");
            return;
        }

        _isMark = !_isMark;
        MarkImage.gameObject.SetActive(_isMark);
        // With save false, only _isMark and MarkImage change and saved data is left alone.
        if (save)
        {
            if (_isMark)
            {
                SaveDataManager.Instance.AddInGameItem(ItemName, _starNum);
            }
            else
            {
                SaveDataManager.Instance.RemoveInGameItem(ItemName, _starNum);
            }
        }
    }
    public void OnClick()
    {
        // ChooseItem is raised before this SelectImage is turned on, because OnChoseItem,
        // registered for that event in Awake, turns SelectImage off.
        GameEventDispatcher.Instance.Call(EventNames.ChooseItem, new EventArgs1Str1Int(ItemName, _starNum));
        if (SelectImage != null && _iconImage.gameObject.activeSelf)
        {
            SelectImage.SetActive(true);
        }
        if (UIRDPanel.Instance != null)
        {
            UIRDPanel.Instance.CurrentSelectItem = this;
        }

        // Clicking a filled slot while the storage panel is showing toggles its mark.
        if (UIManager.Instance.IsShowing(UINames.UI_STORAGE_PANEL) && _iconImage.gameObject.activeSelf)
        {
            MarkItem();
        }
    }
    public bool IsShowIcon()
    {
        return _iconImage.gameObject.activeSelf;
    }
    public  bool OnChoseItem(EventArgs args)
    {
        if (SelectImage != null)
        {
            SelectImage.SetActive(false);
        }
        return false;
    }
}
