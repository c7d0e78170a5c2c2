/*
 * Shows one selectable character in a list and keeps its highlight in step with the other buttons
 * through the ChooseCharacter event. Init stores the index and tints the skeleton black when the
 * character is neither unlocked nor temp-unlocked. Click broadcasts the index, and the
 * ChooseCharacter handler on each registered button lights its own entry when the index matches
 * and otherwise goes back to the lock-based tint.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class UICharacterButton : MonoBehaviour {

    /// <summary>
    /// Index into the CharacterInfo data table; it is set by Init and compared with the index
    /// carried by the ChooseCharacter event.
    /// </summary>
    protected int CharacterIndex;

    public SkeletonGraphic ActorSkeleton;

    public GameObject CharacterLight;
    public GameObject CharacterStar;

	// Use this for initialization
	void Awake () {
        GameEventDispatcher.Instance.Register(EventNames.ChooseCharacter,
            ChooseCharacter, 200);
	}

    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.ChooseCharacter,
            this.ChooseCharacter);
    }

    public void Init(int index)
    {
        CharacterIndex = index;
        CharacterInfo tempInfo = DataManager.Instance.GetData<CharacterInfo>(index);
        // A temporary unlock is enough to show the character in full color; only a character with
        // neither kind of unlock is drawn as a black silhouette.
        if (!SaveDataManager.Instance.HaveUnlockCharacter(tempInfo.key))
        {
            if (SaveDataManager.Instance.HaveTempUnlockCharacter(tempInfo.key))
            {
                ActorSkeleton.color = Color.white;
            }
            else
            {
                ActorSkeleton.color = Color.black;
            }
        }
        else
        {
            ActorSkeleton.color = Color.white;
        }
        // Turns on the child named "Star" plus the star count, so 3 stars activates "Star3".
        CharacterStar.transform.Find("Star" + tempInfo.Stars).gameObject.SetActive(true);
    }

    public void Click()
    {
        GameEventDispatcher.Instance.Call(EventNames.ChooseCharacter, new EventArgs1Int(CharacterIndex));
    }

    /// <summary>
    /// 选择角色
    /// </summary>
    public bool ChooseCharacter(EventArgs args)
    {
        // The selected character is always drawn white, even when it is still locked.
        if (CharacterIndex == args.Int(0))
        {
            CharacterLight.SetActive(true);
            ActorSkeleton.color = Color.white;
        }
        else
        {
            CharacterLight.SetActive(false);
            CharacterInfo tempInfo = DataManager.Instance.GetData<CharacterInfo>(CharacterIndex);
            if (!SaveDataManager.Instance.HaveUnlockCharacter(tempInfo.key))
            {
                if (SaveDataManager.Instance.HaveTempUnlockCharacter(tempInfo.key))
                {
                    ActorSkeleton.color = Color.white;
                }
                else
                {
                    ActorSkeleton.color = Color.black;
                }
            }
            else
            {
                ActorSkeleton.color = Color.white;
            }
        }

        return false;
    }
}
