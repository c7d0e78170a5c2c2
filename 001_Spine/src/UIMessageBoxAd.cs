using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box offering an ad: watch the ad, go on without it, or go back; each entry calls back its action.
/// </summary>
public class UIMessageBoxAd : UIPanel
{
    public Text TitleText;
    public Text DesText;
    public UIMessageBoxItem ShowItem;
    public UIMessageBoxItem NormalItem;
    public UIMessageBoxItem BackItem;

    public void IniMessageBoxAd(string title, string des)
    {
        TitleText.text = title;
        DesText.text = des;
    }

    public void IniShowMessage(string text, Action call)
    {
        ShowItem.IniState(text, call);
    }

    public void IniNormalMessage(string text, Action call)
    {
        NormalItem.IniState(text, call);
    }

    public void IniBackMessage(string text, Action call)
    {
        BackItem.IniState(text, call);
    }
}
