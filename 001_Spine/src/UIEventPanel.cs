/*
 * Shows an event dialog with a title, a description and an actor prefab, offering either a
 * take/give-up button pair (in one of two layouts) or a single OK button. Each SetCallback
 * overload picks the buttons, stores its callbacks and spawns the actor from the loaded asset
 * bundle; each click handler runs its stored callback and then destroys that actor. A click must
 * follow the matching SetCallback, since each handler calls a field only that overload sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIEventPanel : UIPanel
{
    public GameObject DoubleButton;
    public GameObject DoubleButton2;
    public GameObject OkButton;
    public GameObject EventGroup;
    public Text TitleText;
    public Text DesText;

    private Action _takeCallback;
    private Action _giveUpCallback;
    private Action _successCallback;
    private string _actorName;
    private GameObject _actorObject;

    public void ClickTakeQuest()
    {
        // Set only by the two-callback SetCallback overload.
        _takeCallback();
        ShowActor(false);
    }

    public void ClickGiveUpQuest()
    {
        _giveUpCallback();
        ShowActor(false);
    }

    public void ClickSuccessQuest()
    {
        _successCallback();
        ShowActor(false);
    }

    public void SetCallback(string name , string title , string des , Action callback1, Action callback2, bool Type2 = false)
    {
        // Type2 selects the second two-button layout; in both cases the OK button is hidden.
        if (Type2)
        {
            DoubleButton.SetActive(false);
            DoubleButton2.SetActive(true);
        }
        else
        {
            DoubleButton.SetActive(true);
            DoubleButton2.SetActive(false);
        }
        
        OkButton.SetActive(false);
        _takeCallback = callback1;
        _giveUpCallback = callback2;
        TitleText.text = title;
        DesText.text = des;

        _actorName = name;
        ShowActor(true);
    }

    /// <summary>
    /// Single-action form: only the OK button shows, and ClickSuccessQuest runs this callback.
    /// </summary>
    public void SetCallback(string name, string title, string des, Action callback)
    {
        
        DoubleButton.SetActive(false);
        DoubleButton2.SetActive(false);
        OkButton.SetActive(true);
        _successCallback = callback;
        TitleText.text = title;
        DesText.text = des;

        _actorName = name;
        ShowActor(true);
    }


    private void ShowActor(bool show)
    {
        if (show)
        {
            // The prefab is looked up by the name SetCallback stored just before calling this.
            UnityEngine.Object actorObject = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>(_actorName);
            _actorObject = (GameObject)(GameObject.Instantiate(actorObject));
            _actorObject.SetActive(true);
            _actorObject.transform.SetParent(EventGroup.transform);
            // The root and its first two children go to the UI layer; a prefab with fewer than two
            // children makes GetChild throw.
            _actorObject.layer = LayerMask.NameToLayer("UI");
            _actorObject.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI"); ;
            _actorObject.transform.GetChild(1).gameObject.layer = LayerMask.NameToLayer("UI"); ;
            _actorObject.transform.localPosition = new Vector3(0, -0.1f, 0);
            // The actor is initialized as a ResObject if it has one, otherwise as a Trap.
            ResObject res = _actorObject.GetComponent<ResObject>();
            if (res != null)
                res.Init();
            else
            {
                Trap tr = _actorObject.GetComponent<Trap>();
                tr.Init();
            }
               
        }
        else
        {
            // Removes the actor spawned by the most recent show.
            GameObject.DestroyObject(_actorObject);
        }

    }

}
