/*
 * Shows or hides the town pet and reskins its Spine skeleton with the texture of the player's
 * currently chosen pet. Awake hides the pet and subscribes UpdateChoosePet to the UpdateChoosePet
 * event at priority 200. IniPet runs the same handler directly, and OnDestroy unsubscribes it.
 */
using UnityEngine;
using Spine;

public class GameTownPet : MonoBehaviour {
    public GameObject obj_Pet;
    public Spine.Unity.SkeletonAnimation actorAnimation;
    void Awake() {
        obj_Pet.SetActive(false);
        GameEventDispatcher.Instance.Register(EventNames.UpdateChoosePet, UpdateChoosePet, 200);
    }

    public void IniPet() {
        UpdateChoosePet(new EventArgs());
    }
    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.UpdateChoosePet, UpdateChoosePet);
    }
    bool UpdateChoosePet(EventArgs args)
    {

        string id =  SaveDataManager.PetSaveManager.LoadCurOptionPet();
        // A null id means no pet is chosen, so the pet object is hidden and no texture is loaded.
        if(id == null)
        {
            obj_Pet.SetActive(false);
            
        }
        else
        {
            obj_Pet.SetActive(true);
            
            PetInfo info = SaveDataManager.PetSaveManager.GetInfoFromListByID(id);
            Texture2D texture = GameManager.myLoadedAssetBundle.LoadAsset<Texture2D>(info.PetImage);
            GameManager.SpineController.SetSkeletonChange(actorAnimation, "pet", texture, texture);
        }
        return false;
    }



}
