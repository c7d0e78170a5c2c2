/*
 * Registers the scene's TownManager as a static instance. In Awake it requests GameManager's
 * remote update whenever the device reports any network reach, and in Start it instantiates the
 * GameTown prefab from the loaded asset bundle.
 */
using UnityEngine;
using UnityEngine.UI;

public class TownManager : MonoBehaviour {
    public UnityEngine.EventSystems.EventSystem eventSystem;
    public GraphicRaycaster graphicRaycaster;

    private static TownManager __inst;
    public static TownManager Instance
    {
        get
        {
            return __inst;
        }
    }

    public Camera TownCamera;


    void Awake()
    {
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
        }
        else
        {
            __inst = this;
        }

        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            GameManager.Instance.HandleRemoteUpdate();
        }
    }
    void Start()
    {
        GameObject town = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("GameTown");
        Instantiate(town);
    }



    void OnDestroy()
    {
        // Clears the reference only when it points here, so destroying a rejected duplicate leaves
        // the registered instance in place.
        if (__inst == this)
        {
            __inst = null;
        }
    }
}
