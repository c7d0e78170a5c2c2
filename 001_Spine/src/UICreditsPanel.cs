/*
 * Moves the credits text upward by a fixed step each frame, wrapping it back below once it rises
 * past a set height, and closes the panel on Escape or through ClosePanel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICreditsPanel : UIPanel
{
    public GameObject CreditsText;

    private void Awake()
    {
        CreditsText.transform.localPosition = new Vector3(0, -16f, 0);
    }

    private void Update()
    {
        CreditsText.transform.Translate(new Vector3(0, 0.02f, 0));
        if (CreditsText.transform.localPosition.y > 15.8f)
        {
            CreditsText.transform.localPosition = new Vector3(0, -16.5f, 0);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
    }

    public void ClosePanel()
    {
        Close();
    }
}
