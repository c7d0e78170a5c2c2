/*
 * Lists the level's props in a fixed set of slot buttons and lets the player select one and throw
 * it away. _curSelect holds the selected slot index, with -1 meaning none, and SelectImage is
 * moved onto the selected slot's position. Throwing away passes the slot's name and full count to
 * UseProp with -1, then rebuilds the slots and clears the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPackagePanel : MonoBehaviour
{
    public UIPackageButton[] itemButton;
    public GameObject SelectImage;
    public GameObject[] LockObject;
    public Text PropDesText;
    int _curSelect = -1;

    // Use this for initialization
    void Start()
    {
        UpdatePanel();
    }

    public void UpdatePanel()
    {
        // One slot a prop of the level's bag, with its count; the slots past them are hidden.
        var props = LevelPropsManager.Instance.GetPropList();
        int propCount = props.Count;
        // itemButton needs at least as many entries as the prop list has props.
        for (int i = 0; i < propCount; i++)
        {
            itemButton[i].SetName(props[i].name, props[i].ItemCount());
        }
        for (int i = propCount; i < itemButton.Length; i++)
        {
            itemButton[i].Hide();
        }
    }

    public void ClosePanel()
    {
        UIManager.Instance.CloseUI(UINames.UI_PACKAGE_PANEL);
    }

    public void ThrowAwayProp()
    {
        if (_curSelect >= 0)
        {
            LevelPropsManager.Instance.UseProp(itemButton[_curSelect].ItemName, itemButton[_curSelect].ItemNum, -1);
            UpdatePanel();
            PropDesText.text = string.Empty;
            _curSelect = -1;
            SelectImage.gameObject.SetActive(false);
        }
    }

    public void SelectProp(int index)
    {
        // A hidden slot has ItemNum 0 after Hide, so clicking it clears the selection instead.
        if (itemButton[index].ItemNum > 0)
        {
            _curSelect = index;
            PropDesText.text = "Des: " + itemButton[index].ItemName + "    Count: " + itemButton[index].ItemNum;
            SelectImage.gameObject.SetActive(true);
            SelectImage.gameObject.GetComponent<RectTransform>().localPosition = itemButton[index].gameObject.GetComponent<RectTransform>().localPosition;
        }
        else
        {
            _curSelect = -1;
            PropDesText.text = string.Empty;
            SelectImage.gameObject.SetActive(false);
        }
    }
}
