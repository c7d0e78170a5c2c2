/*
 * Keeps one UI manager per scene that builds UI prefabs from a loaded asset bundle under a single
 * canvas. Panels opened through DisplayUI go into a list so they can be found, counted or
 * destroyed by name or by object. On wake the component registers itself as the static instance
 * and, on screens wider than 1.8:1, changes the canvas scaler's reference resolution and sets
 * IsIPhoneX. The Open* helpers call DisplayUI, so those panels are tracked before their component
 * gets texts and callbacks. JustDisplayUI plays no sound and does not track, so IsShowing, GetUI
 * and CloseUI cannot see its objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class UIManager : MonoBehaviour {

	[SerializeField]
	private Canvas _uiRoot;

	[SerializeField]
	private CanvasScaler _canvasScaler;

	/// <summary>
	/// Holds panels in the order they were opened, oldest first, and only DisplayUI adds to it.
	/// Lookups go by GameObject name, so two panels from the same prefab share a name.
	/// </summary>
	private List<GameObject> _curUIs = new List<GameObject>();

	[HideInInspector]
	public bool IsIPhoneX;

	private static UIManager __inst = null;

	void Awake() {
		// A second instance only logs an error. It is not destroyed and does not replace the
		// registered one, but it still runs the aspect check below on its own scaler.
		if (__inst != null) {
			Log.Error ("Instance of {0} has already exists in scene.({1})",
				GetType().ToString(), __inst.gameObject.name);
		} else {
			__inst = this;
		
		}

		IsIPhoneX = false;
		// Both sides are cast to float so the division is not integer division. For example,
		// 2436x1125 gives about 2.17, which is above 1.8 and switches the resolution, while
		// 1920x1080 gives about 1.78 and keeps the inspector value.
		var ratio = (float)Screen.width / (float)Screen.height;

		if (ratio > 1.8f) {
			_canvasScaler.referenceResolution = new Vector2 (2436,1125);
			IsIPhoneX = true;
		}
	}


	void OnDestroy() {
		// Clears the static only when this object is the registered one, so destroying a duplicate
		// leaves the live instance reachable.
		if (__inst == this) {
			__inst = null;
		}
	}

	public static UIManager Instance {
		get {
			// Looks the manager up lazily, for example when Instance is called before Awake has
			// run. It returns null if no UIManager exists in the scene.
			if (__inst == null) {
				__inst = FindObjectOfType<UIManager> ();
			}
			return __inst;
		}
	}


	/// <summary>
	/// 不会关主界面的情况下。
	/// </summary>
	/// <returns>The just display U.</returns>
	/// <param name="uiname">Uiname.</param>
	public GameObject JustDisplayUI(string uiname){
		return InstantiateUI (uiname);
	}

	public GameObject DisplayUI(string uiname) {
		// The win and pet panels play "success". HUD panels play nothing, and every other panel
		// plays "open".
		if (uiname == UINames.UI_QUESTWIN_PANEL || uiname == UINames.UI_ENDLESSWIN_PANEL || uiname== UINames.UI_OPEN_PET) {
			GameSoundManager.Instance.PlayUISound("success");
		}else if (uiname != UINames.UI_HUD && uiname != UINames.UI_TOWN_HUD) {
			GameSoundManager.Instance.PlayUISound("open");
		}
		GameObject ui = InstantiateUI (uiname);

		_curUIs.Add(ui);
		return ui;
	}

	private GameObject InstantiateUI(string uiname) {
		// Expects GameManager's asset bundle to be loaded before any panel is opened.
		UnityEngine.Object obj = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (uiname);
		GameObject ui = Instantiate (obj) as GameObject;
		// Renaming to the prefab name drops Unity's "(Clone)" suffix, which is what lets name
		// lookups match the string callers pass.
		ui.name = uiname;
		// Passing false keeps the prefab's local layout relative to the canvas instead of its
		// world position.
		ui.transform.SetParent(_uiRoot.transform, false);
		return ui;
	}

	public bool IsShowing(string uiname) {
		foreach (var ui in _curUIs) {
			if (ui.name == uiname) {
				return true;
			}
		}
		return false;
	}

	public void CloseUI(string uiname) {
		// Searches from the newest entry and stops at the first match, so with duplicates only the
		// most recently opened one is closed.
		for (int i = _curUIs.Count - 1; i >= 0; --i) {
			if (_curUIs[i].name == uiname) {
				CloseUI (_curUIs [i]);
				break;
			}
		}
	}

	public void CloseUI(GameObject ui) {
		CloseUI (ui, _curUIs);
	}

	private void CloseUI(GameObject ui, IList<GameObject> uiList) {
		// Scans from the end and stops after the first match, so at most one entry is destroyed
		// and removed from the list.
		for (int i = uiList.Count - 1; i >= 0; --i) {
			if (_curUIs[i] == ui) {
				Destroy (_curUIs [i]);
				uiList.RemoveAt (i);
				break;
			}
		}
	}

	private void ClearUI() {
		// Destroys only tracked panels. Objects from JustDisplayUI stay on the canvas.
		foreach (var ui in _curUIs) {
			Destroy (ui);
		}
		_curUIs.Clear();
	}

	public int GetCurUICount() {
		return _curUIs.Count;
	}

	public GameObject GetUI(string uiname){
		// Scans forward, so with duplicates this returns the oldest panel, while CloseUI by name
		// closes the newest.
		foreach (var ui in _curUIs) {
			if (ui.name == uiname) {
				return ui;
			}
		}
		return null;
	}

	/// <summary>
	/// 打开事件界面
	/// </summary>
	/// <param name="name">要检验的代币名</param>
	/// <param name="title">左上角名字</param>
	/// <param name="des">描述内容</param>
	/// <param name="callback1">是的回调</param>
	/// <param name="callback2">不是的回调</param>
	public void OpenEventPanel(string name,string title, string des,Action callback1,Action callback2 ,bool Type2 = false)
	{
		// Every event panel is a tracked DisplayUI instance. Its callbacks are handed to
		// UIEventPanel, which decides when they run.
		GameObject panel = DisplayUI (UINames.UI_EVENT_PANEL);
		UIEventPanel comp = panel.GetComponent<UIEventPanel> ();
		comp.SetCallback (name,title, des, callback1,callback2,Type2);
	}

	/// <summary>
	/// 打开胜利事件界面
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="title">Title.</param>
	/// <param name="des">Des.</param>
	/// <param name="callback">Callback.</param>
	public void OpenSuccessEventPanel(string name,string title, string des,Action callback)
	{
		GameObject panel = DisplayUI (UINames.UI_EVENT_PANEL);
		UIEventPanel comp = panel.GetComponent<UIEventPanel> ();
		comp.SetCallback (name, title, des, callback);
	}

	/// <summary>
	/// 打开神庙事件界面
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="needItem">Need item.</param>
	/// <param name="callback1">Callback1.</param>
	/// <param name="callback2">Callback2.</param>
	public void OpenShrinePanel(string name,string needItem,float baseRate,float addRate,Action<float> callback1,Action callback2)
	{
		GameObject panel = DisplayUI (UINames.UI_SHRINE_PANEL);
		UIShrinePanel comp = panel.GetComponent<UIShrinePanel> ();
		comp.SetCallback (name, needItem,baseRate,addRate, callback1, callback2);
	}

	/// <summary>
	/// 弹出提示对话框YesNo
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="des">Des.</param>
	/// <param name="callback1">Callback1.</param>
	/// <param name="callback2">Callback2.</param>
	public void OpenMessageBox(string title, string des, Action callback1,Action callback2)
	{
		GameObject panel = DisplayUI (UINames.UI_MESSAGE_BOX);
		UIMessageBox comp = panel.GetComponent<UIMessageBox> ();
		// Button labels come from the localisation table, unlike the overload below, which takes
		// them from the caller.
		comp.SetYesAndNoMessage (title, des, L10n.Table["ids_yes"],L10n.Table["ids_no"] ,callback1,callback2);
	}

	/// <summary>
	/// 弹出提示对话框YesNo
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="des">Des.</param>
	/// <param name="yes">Yes.</param>
	/// <param name="no">No.</param>
	/// <param name="callback1">Callback1.</param>
	/// <param name="callback2">Callback2.</param>
	public void OpenMessageBox(string title, string des,string yes,string no, Action callback1,Action callback2)
	{
		GameObject panel = DisplayUI (UINames.UI_MESSAGE_BOX);
		UIMessageBox comp = panel.GetComponent<UIMessageBox> ();
		comp.SetYesAndNoMessage (title, des, yes,no ,callback1,callback2);
	}


	/// <summary>
	/// 弹出提示对话框OK
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="des">Des.</param>
	/// <param name="callback">Callback.</param>
	public void OpenMessageBox(string title, string des, Action callback)
	{
		GameObject panel = DisplayUI (UINames.UI_MESSAGE_BOX);
		UIMessageBox comp = panel.GetComponent<UIMessageBox> ();
		comp.SetOkMessage (title, des, callback);
	}

	public void OpenMessageBox(string title, string des)
	{
		GameObject panel = DisplayUI (UINames.UI_MESSAGE_BOX);
		UIMessageBox comp = panel.GetComponent<UIMessageBox> ();
		comp.SetOkMessage (title, des);
	}
	/// <summary>
	/// 弹出
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="des">Des.</param>
	/// <param name="sure">Sure.</param>
	/// <param name="abandon">Abandon.</param>
	/// <param name="callSure">Call sure.</param>
	/// <param name="callAbandon">Call abandon.</param>
	public void OpenMessageBoxSureSpecial(string title, string des,string sure,string abandon, Action callSure,Action callAbandon)
	{
		GameObject panel = DisplayUI (UINames.UI_MESSAGE_BOX);
		UIMessageBox comp = panel.GetComponent<UIMessageBox> ();
		comp.SetSureAndAbandonMessage (title, des, sure,abandon ,callSure,callAbandon);
	}

	/// <summary>
	/// 弹出广告选择框
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="des">Des.</param>
	/// <param name="showAdStr">Show ad text.</param>
	/// <param name="noshowAdStr">No show ad text.</param>
	/// <param name="backStr">Back text.</param>
	/// <param name="showAdCall">Show ad callback.</param>
	/// <param name="noshowAdCall">No show ad callback.</param>
	/// <param name="backCall">Back callback.</param>
	public void OpenMessageBoxAdDoor(string title, string des,string showAdStr,string noshowAdStr,string backStr, Action showAdCall,Action noshowAdCall,Action backCall)
	{
		// The texts and callbacks are set only if the component is present. The panel stays open
		// and tracked either way.
		GameObject panel = DisplayUI (UINames.UI_MESSAGEAD_BOX);
		UIMessageBoxAd comp = panel.GetComponent<UIMessageBoxAd> ();
		if (comp != null) {
			comp.IniMessageBoxAd (title, des);
			comp.IniShowMessage (showAdStr, showAdCall);
			comp.IniNormalMessage (noshowAdStr, noshowAdCall);
			comp.IniBackMessage (backStr, backCall);
		}
	}

	/// <summary>
	/// 关闭提示框
	/// </summary>
	public void CloseMessageBox()
	{
		// Goes through the static Instance rather than this object and closes only the newest
		// message box.
		UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
	}

	/// <summary>
	/// 打开商店界面
	/// </summary>
	public void OpenShopPanel()
	{
		// One open message box is closed first, so a shop reached from a dialog replaces the
		// latest dialog instead of stacking above it.
		UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
		UIManager.Instance.DisplayUI(UINames.UI_SHOP_PANEL);
	}


	/// <summary>
	/// 打开去广告代币购买界面
	/// </summary>
	public void OpenIapPanel()
	{
		// The purchase panel is tracked like the others, so it can be closed later with CloseUI by
		// name.
		UIManager.Instance.DisplayUI(UINames.UI_IAP_PANEL);
	}
}
