/*
 * Holds the label and click action for one message-box entry. IniState sets the text only when
 * both the label and the string are present, and it always stores the action. OnClickItem runs
 * that action if one was given. SelfObj caches the GameObject on its first read.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIMessageBoxItem : MonoBehaviour
{
    private GameObject _selfObj;
    [HideInInspector]
    public GameObject SelfObj
    {
        get
        {
            if(_selfObj == null)
            {
                _selfObj = this.gameObject;
            }
            return _selfObj;
        }
    }

    public Text txtItem;

    private Action clickCall;
    public void IniState(string itemStr,Action call)
    {
        if(txtItem != null && !String.IsNullOrEmpty(itemStr))
        {
            txtItem.text = itemStr;
        }
        clickCall = call;
    }
    

    public void OnClickItem()
    {
        if(clickCall != null)
        {
            clickCall();
        }
    }


}
