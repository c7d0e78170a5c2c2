/*
 * Star rating dialog. GiveStar(n) shows the first n stars, and RateUs treats three or fewer stars
 * as bad and more as good. Both outcomes close the panel, and five stars are assumed until one is
 * chosen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRatePanel : UIPanel
{
    public GameObject[] StarObj;
    int _currentStar = 5;

    public void GoodRate()
    {
        ClosePanel();
    }

    public void BadRate()
    {
        ClosePanel();
    }

    public void GiveStar(int num)
    {
        _currentStar = num;
        for (int i = 0; i < StarObj.Length; i++)
        {
            StarObj[i].SetActive(_currentStar > i);
        }
    }

    public void RateUs()
    {
        if (_currentStar <= 3)
        {
            BadRate();
        }
        else
        {
            GoodRate();
        }
    }

    public void ClosePanel()
    {
        Close();
    }
}
