/*
 * Shows a given texture; when closed, it raises CloseOpenPetResult and then closes itself.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class UIOpenPetResult : UIPanel
{
    public RawImage imageIcon;

    public void Ini(Texture2D tex)
    {
        imageIcon.texture = tex;
    }

    public void ClickClose()
    {
        GameEventDispatcher.Instance.Call(EventNames.CloseOpenPetResult, new EventArgs());
        Close();
    }
}
