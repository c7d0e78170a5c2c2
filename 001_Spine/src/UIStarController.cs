/*
 * Stores the given state and shows the lit image only when the state is true, leaving the back
 * image alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStarController : MonoBehaviour {

    public Image iamge_back;
    public Image image_light;

    private bool _curState = false;

    public void IniStar(bool state)
    {
        _curState = state;

        if(image_light != null)
        {
            image_light.gameObject.SetActive(state);
        }
    }
}
