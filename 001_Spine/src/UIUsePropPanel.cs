/*
 * Asks whether to use or discard a prop, then runs the matching callback supplied to Init and
 * closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIUsePropPanel : UIPanel
{
    public Text TitleText;
    public Text DesText;
    public GameObject UseButton;
    public GameObject CannotUseButton;
    public GameObject TutorialObject;

    private Action _useCallback;
    private Action _throwCallback;

    /// <summary>
    /// callback1 runs on use and callback2 on discard; before Init both stay null.
    /// </summary>
    public void Init(string title, string des, bool canuse, Action callback1, Action callback2)
    {
        TitleText.text = title;
        DesText.text = des;
        UseButton.SetActive(canuse);
        CannotUseButton.SetActive(!canuse);
        _useCallback = callback1;
        _throwCallback = callback2;
        if (!SaveDataManager.Instance.HaveFinishTutorial("UseProp"))
        {
            TutorialObject.SetActive(true);
        }
    }

    public void UseProp()
    {
        // The tutorial is recorded before the use callback runs.
        SaveDataManager.Instance.AddFinishTutorial("UseProp");
        _useCallback();
        Close();
    }

    public void ThrowAwayProp()
    {
        _throwCallback();
        Close();
    }

    /// <summary>
    /// Closes the panel through UIManager by its UI name.
    /// </summary>
    public void Close()
    {
        UIManager.Instance.CloseUI(UINames.UI_USEPROP_PANEL);
    }
}
