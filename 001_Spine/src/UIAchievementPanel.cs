/*
 * Lists every achievement that DataManager marks for display, one UIAchievementItem row each, and
 * rebuilds the whole list whenever UpdateAchievementPanel is raised, for example after a claim.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIAchievementPanel : UIPanel{

    public GameObject AchievementGroup;

	// Use this for initialization
	void Awake () {
        UpdatePanel(new EventArgs());

        GameEventDispatcher.Instance.Register(EventNames.UpdateAchievementPanel,
            UpdatePanel, 200);
    }
	
	void OnDestroy () {
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateAchievementPanel,
            this.UpdatePanel);
	}

    public bool UpdatePanel(EventArgs args)
    {
        // The child count is read once; Unity defers Destroy to the end of the frame, so the
        // children keep their indices while the loop runs.
        for (int i = AchievementGroup.transform.childCount, j = 0; j < i; j++)
        {
            UIAchievementItem tempItem = AchievementGroup.transform.GetChild(j).GetComponent<UIAchievementItem>();
            tempItem.DestoryMe();
        }

        List<AchievementInfo> tempInfoList = DataManager.Instance.GetShowAchievementList();

        for (int i = 0; i < tempInfoList.Count; i++)
        {
            UnityEngine.Object temObj = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("AchievementItem");
            GameObject tempItemGO = Instantiate(temObj) as GameObject;
            tempItemGO.transform.SetParent(AchievementGroup.transform);
            tempItemGO.transform.localScale = Vector3.one;

            UIAchievementItem tempItem = tempItemGO.GetComponent<UIAchievementItem>();
            tempItem.Init(tempInfoList[i]);
        }

        // Rows are 170 units tall with 100 extra; for 4 rows the height is 780 and the group is
        // moved down by 340, which is 85 per row.
        AchievementGroup.GetComponent<RectTransform>().localPosition = new Vector3(0, -85*tempInfoList.Count, 0);
        AchievementGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(1300, 170 * tempInfoList.Count + 100);

        return false;
    }

    public void ClosePanel()
    {
        this.Close();
    }
}
