using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box with a title, a text and either one OK button or two choice buttons, each calling back its action.
/// </summary>
public class UIMessageBox : UIPanel
{
    public Text TitleText;
    public Text DesText;
    public GameObject OkGroup;
    public GameObject ChoiceGroup;
    public Text YesText;
    public Text NoText;

    private Action _callYes;
    private Action _callNo;

    private void SetMessage(string title, string des, bool choice)
    {
        TitleText.text = title;
        DesText.text = des;
        OkGroup.SetActive(!choice);
        ChoiceGroup.SetActive(choice);
    }

    public void SetYesAndNoMessage(string title, string des, string yes, string no, Action callback1, Action callback2)
    {
        SetMessage(title, des, true);
        YesText.text = yes;
        NoText.text = no;
        _callYes = callback1;
        _callNo = callback2;
    }

    public void SetSureAndAbandonMessage(string title, string des, string sure, string abandon, Action callSure, Action callAbandon)
    {
        SetYesAndNoMessage(title, des, sure, abandon, callSure, callAbandon);
    }

    public void SetOkMessage(string title, string des, Action callback)
    {
        SetMessage(title, des, false);
        _callYes = callback;
    }

    public void SetOkMessage(string title, string des)
    {
        SetOkMessage(title, des, null);
    }

    /// <summary>
    /// OK button: runs the callback, or closes the box when there is none.
    /// </summary>
    public void ClickOk()
    {
        ClickYes();
    }

    public void ClickYes()
    {
        Answer(_callYes);
    }

    public void ClickNo()
    {
        Answer(_callNo);
    }

    private void Answer(Action call)
    {
        if (call != null)
        {
            call();
        }
        else
        {
            Close();
        }
    }
}
