/*
 * Shows a shrine offer with an actor, a rate bar and a committed/owned item counter, letting the
 * player spend items to raise a rate before accepting or declining. SetCallback resets the rate to
 * its base, spawns the actor, reads how many of the item are owned and loads the item's icon.
 * ClickAdd and ClickMinus change how many items are committed and recompute the rate. ClickYes
 * consumes the committed items and passes the final rate to the yes callback, while ClickNo spends
 * nothing; both destroy the actor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIShrinePanel : UIPanel
{
    public RectTransform barTransform;
    public GameObject ShrineGroup;
    public Text ItemText;
    public Image IconImage;

    private Action<float> _yesCallback;
    private Action _noCallback ;
    private string _actorName;
    private string _itemName;

    private float _currentRate;
    private float _baseRate;
    private float _addRate;

    private int _hasAdd;
    private int _haveItem;

    private GameObject _actorObject;

    public void SetCallback(string name, string needItem, float baseRate, float addRate, Action<float> callback1, Action callback2)
    {
        _yesCallback = callback1;
        _noCallback = callback2;
        _baseRate = baseRate;
        _currentRate = baseRate;
        _addRate = addRate;
        _hasAdd = 0;
        _itemName = needItem;
        _actorName = name;
        ShowActor(true);
        // The bar's x scale is 12 times the rate, so a rate of 0.5 gives 6.
        barTransform.localScale = new Vector3(12 * _currentRate, 1, 1);
        _haveItem = LevelPropsManager.Instance.GetPropCount(_itemName);
        // Shows committed over owned, such as "0 / 3" right after setup.
        ItemText.text = string.Empty + _hasAdd + " / " + _haveItem;

        // The icon goes item name to id to ItemInfo, then loads from Resources under Icon/; the
        // image is resized to the sprite's pixel rect.
        int core_item_id = DataManager.Instance.GetId<ItemInfo>(_itemName);
        ItemInfo core_item_info = DataManager.Instance.GetData<ItemInfo>(core_item_id);
        Sprite tex = Resources.Load<Sprite>("Icon/" + core_item_info.iconName);
        IconImage.sprite = tex;
        IconImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(tex.rect.width, tex.rect.height);
    }

    public void ClickYes()
    {
        // Only the committed items are consumed, and only when the offer is accepted.
        if(_hasAdd > 0)
        {
            LevelPropsManager.Instance.UseProp(_itemName, _hasAdd,-1);
        }
        _yesCallback(_currentRate);
        ShowActor(false);
    }

    public void ClickNo()
    {
        _noCallback();
        ShowActor(false);
    }

    public void ClickAdd()
    {
        // Adding needs an owned item that is not yet committed.
        if (_haveItem > _hasAdd)
        {
            // At a rate of 1 an add changes nothing; otherwise the rate rises by _addRate and is
            // capped at 1, so base 0.5 with add 0.3 gives 0.8, then 1.0.
            if (_currentRate < 1)
            {
                _currentRate += _addRate;
                if (_currentRate > 1)
                {
                    _currentRate = 1;
                }
                _hasAdd += 1;
            }
            barTransform.localScale = new Vector3(12 * _currentRate, 1, 1);
            ItemText.text = string.Empty + _hasAdd + " / " + _haveItem;
        }
    }

    public void ClickMinus()
    {
        if (_hasAdd > 0)
        {
            _hasAdd -= 1;
            // Rebuilt from the base rather than subtracted, so a capped rate comes back right: two
            // adds cap 0.5 at 1, and one minus gives 0.8.
            _currentRate = _baseRate + _hasAdd * _addRate;
        }
        barTransform.localScale = new Vector3(12 * _currentRate, 1, 1);
        ItemText.text = string.Empty + _hasAdd + " / " + _haveItem;
    }

    public void ShowActor(bool show)
    {
        if (show)
        {
            GameObject actorObject = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>(_actorName);
            _actorObject = GameObject.Instantiate(actorObject);
            _actorObject.SetActive(true);
            _actorObject.transform.SetParent(ShrineGroup.transform);
            _actorObject.layer = LayerMask.NameToLayer("UI");
            _actorObject.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI");
            _actorObject.transform.GetChild(1).gameObject.layer = LayerMask.NameToLayer("UI");
            // Places the actor 144 units above the group's origin.
            _actorObject.transform.localPosition = new Vector3(0, 144, 0);
            Shrine shrine = _actorObject.GetComponent<Shrine>();
            if (shrine != null)
                shrine.Init();

        }
        else
        {
            GameObject.DestroyObject(_actorObject);
        }
    }
}
