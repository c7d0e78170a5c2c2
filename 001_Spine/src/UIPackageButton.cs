/*
 * Displays one bag slot. SetName stores a prop name and count, plays the Spine animation of that
 * name once on track 0 and prints the count. Hide clears both fields and hides the graphic and
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

using Spine.Unity;

public class UIPackageButton : MonoBehaviour {

    public string ItemName = string.Empty;
    public int ItemNum = 0;
    public SkeletonGraphic itemGraphic;
    public Text numText;

    // Use this for initialization
    void Start () {
	
	}

    public void SetName(string name, int num)
    {
        ItemName = name;
        ItemNum = num;
        itemGraphic.AnimationState.SetAnimation(0, name, false);
        numText.text = "" + num;
    }

    public void Hide()
    {
        ItemName = string.Empty;
        ItemNum = 0;
        itemGraphic.gameObject.SetActive(false);
        numText.gameObject.SetActive(false);
    }

    public void OnClick()
    {
        
    }
}
