/*
 * Shows one hero portrait in the endless hero list and passes clicks on to the selection panel.
 * Init activates only the child head whose object name matches the hero key. While save data gives
 * a future wait time, it greys that head and shows the remaining time. Update counts that time
 * down each frame and restores the head once the time runs out. OnClick stores the key in
 * GameManager.EndlessChooseHero and raises UpdateChosseHero with the hero's data index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIHeroHead : MonoBehaviour
{
    public GameObject[] CharacterHead;
    public Text TimeText;
    public GameObject SelectedImage;

    public int HeroIndex;
    private string _heroKey;
    private bool _isLock;

    public void Init(int index, string key)
    {
        HeroIndex = index;
        _heroKey = key;

        for (int i = 0; i < CharacterHead.Length; i++)
        {
            CharacterHead[i].SetActive(CharacterHead[i].name == key);
        }

        DateTime waitDate = SaveDataManager.Instance.GetHeroWaitTime(key);
        TimeText.text = "";

        if (waitDate > DateTime.Now)
        {
            TimeSpan timeLeft = waitDate - DateTime.Now;
            TimeText.text = "" + GameManager.Instance.GetTimeMinStr((float) timeLeft.TotalSeconds);
            _isLock = true;

            for (int i = 0; i < CharacterHead.Length; i++)
            {
                if (CharacterHead[i].name == key)
                {
                    // Darkened to 30% grey while locked; Update restores it to white when the wait
                    // ends.
                    CharacterHead[i].GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                }
            }
        }
    }

    private void Update()
    {
        if (_isLock)
        {
            DateTime waitDate = SaveDataManager.Instance.GetHeroWaitTime(_heroKey);

            if (waitDate <= DateTime.Now)
            {
                _isLock = false;
                TimeText.text = "";

                for (int i = 0; i < CharacterHead.Length; i++)
                {
                    if (CharacterHead[i].name == _heroKey)
                    {
                        CharacterHead[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1);
                    }
                }
            }
            else
            {
                TimeSpan timeLeft = waitDate - DateTime.Now;
                TimeText.text = "" + GameManager.Instance.GetTimeMinStr((float)timeLeft.TotalSeconds);
            }
        }
    }

    /// <summary>
    /// The event is raised before the mark is shown because the panel's handler hides every head's
    /// mark; in the reverse order no head would stay marked.
    /// </summary>
    public void OnClick()
    {
        GameManager.EndlessChooseHero = _heroKey;
        GameEventDispatcher.Instance.Call(EventNames.UpdateChosseHero, new EventArgs1Int(HeroIndex));
        SelectedImage.SetActive(true);
    }

    public void HideSelectedImage()
    {
        SelectedImage.SetActive(false);
    }
}
