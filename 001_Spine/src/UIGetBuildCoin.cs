/*
 * Offers the build-coin reward either directly or through an incentivized ad, picking the button
 * layout in Awake from ad availability. Both paths zero getCoinBuildNum, dispatch UpateBuildCoin,
 * then open the quest-win panel with the count.
 */
using UnityEngine;

public class UIGetBuildCoin : UIPanel
{
	public GameObject obj_OneButton;
	public GameObject obj_TwoButton;
	public UIGetBuildCoin ()
	{
	}
	public void Awake ()
	{
		// The ad (two-button) layout appears only when an ad is ready and the Heyzap check passes.
		if (Heyzap.HZIncentivizedAd.IsAvailable () && GameADManager.Instance.CheckHeyzapState (true)) {
			obj_OneButton.SetActive (false);
			obj_TwoButton.SetActive (true);
		} else {
			obj_OneButton.SetActive (true);
			obj_TwoButton.SetActive (false);
		}
	}
	public void ClickGetCoin ()
	{
		Close ();
		GameManager.getCoinBuildNum = 0;
		// ShowWinPanel reads getCoinBuildNum after this dispatch, so it shows the value left once
		// the event has run.
		GameEventDispatcher.Instance.Call (EventNames.UpateBuildCoin, new EventArgs1Int (0));
		ShowWinPanel (false);
	}
	public void ClickShowAD ()
	{
		GameManager.getCoinBuildNum = 0;
		GameADManager.Instance.PlayHeyzapWithTag ("BuildCoin", PlayHeyZapCall);
	}
	/// <summary>
	/// A finished ad pays double; one that did not finish pays the plain take.
	/// </summary>
	void PlayHeyZapCall (bool complete)
	{
		Close ();
		// The event argument is 1 for a completed ad and 0 otherwise.
		GameEventDispatcher.Instance.Call (EventNames.UpateBuildCoin, new EventArgs1Int (complete ? 1 : 0));

		ShowWinPanel (complete);
	}
	void ShowWinPanel (bool doubleCount)
	{
		GameObject obj = UIManager.Instance.DisplayUI (UINames.UI_QUESTWIN_PANEL);
		UIQuestWinPanel winPanel = obj.GetComponent<UIQuestWinPanel> ();

		string coinStr = null;
		int getNum = GameManager.getCoinBuildNum;
		if (doubleCount) {
			// The count is not doubled here: 40 shows as "40 x2".
			coinStr = getNum + " x2";
		} else {
			coinStr = getNum.ToString ();
		}
		winPanel.IniCoinStr (coinStr);
	}
}
