/*
 * Draws one cell of a pet list. IniPetItem stores the PetInfo and click callback, loads the icon
 * from the asset bundle and tints it black when the pet is not usable. It then rebuilds the star
 * row from a hidden template. RefreshPetItem does a full rebuild for a different pet id, and for
 * the same id it only re-tints and relights the existing stars. A click reports the pet id with
 * true, but only while the cell is not already chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UISelectPetItem : MonoBehaviour
{
    public RawImage image_Icon;
    public GameObject obj_board;
    public GameObject obj_Pick;
    public GameObject obj_starItem;
    public Transform tran_grid;

    public PetInfo _curInfo;
    private System.Action<string, bool> _clickCall;

    private bool _curChoose = false;
    private bool _curPick = false;

    private List<UIStarController> _starList = new List<UIStarController>();

    private void Awake()
    {
        // The template star stays hidden, and each clone is switched on when it is added to the
        // grid.
        tran_grid.gameObject.SetActive(true);
        obj_starItem.SetActive(false);
    }

    public void IniPetItem(PetInfo petInfo, System.Action<string, bool> chooseCall)
    {
        _curInfo = petInfo;

        _clickCall = chooseCall;

        // These setters act only on a change of state, so for a fresh cell they leave the board
        // and pick markers as placed.
        SetItemChoose(false);

        SetItemPick(false);

        Texture2D iconImage = GameManager.myLoadedAssetBundle.LoadAsset<Texture2D>(petInfo.PetImage);
        image_Icon.texture = iconImage;
        image_Icon.color = petInfo.canUse ? Color.white : Color.black;

        CreateNewStar();

        return;
    }

    public void RefreshPetItem(PetInfo petInfo)
    {
        // A different pet id triggers a full rebuild that keeps the existing callback. The same id
        // reuses _starList, which is indexed up to MaxStar.
        if (_curInfo.PetId != petInfo.PetId)
        {
            IniPetItem(petInfo, _clickCall);
        }
        else
        {
            _curInfo = null;
            _curInfo = petInfo;

            image_Icon.color = petInfo.canUse ? Color.white : Color.black;

            // All stars are turned off, then the first curStar are lit. For example, MaxStar 5 and
            // curStar 3 light stars 0 to 2.
            for (int i = 0; i < _curInfo.MaxStar; i++)
            {
                _starList[i].IniStar(false);
            }

            for (int i = 0; i < _curInfo.curStar; i++)
            {
                _starList[i].IniStar(true);
            }
        }
    }

    public void SetItemChoose(bool state)
    {
        if (_curChoose != state)
        {
            _curChoose = state;
            if (obj_board != null)
            {
                obj_board.SetActive(_curChoose);
            }
        }
    }

    public void SetItemPick(bool state)
    {
        if (_curPick != state)
        {
            _curPick = state;
            if (obj_Pick != null)
            {
                obj_Pick.SetActive(_curPick);
            }
        }
    }

    private void CreateNewStar()
    {
        if (tran_grid.childCount > 0)
        {
            // Children are removed in reverse order with DestroyImmediate, so the grid is empty
            // before the new stars are added.
            for (int i = tran_grid.childCount - 1; i >= 0; i--)
            {
                DestroyImmediate(tran_grid.GetChild(i).gameObject);
            }
            _starList.Clear();
        }

        for (int i = 0; i < _curInfo.MaxStar; i++)
        {
            GameObject temp_Star = GameObject.Instantiate<GameObject>(obj_starItem);
            UIStarController starCtr = temp_Star.GetComponent<UIStarController>();
            if (starCtr != null)
            {
                _starList.Add(starCtr);
                starCtr.IniStar(false);
            }
            // Passing false keeps the template's local layout under the grid.
            temp_Star.transform.SetParent(tran_grid, false);
            temp_Star.SetActive(true);
        }

        for (int i = 0; i < _curInfo.curStar; i++)
        {
            _starList[i].IniStar(true);
        }
    }

    public void ClickItem()
    {
        if (!_curChoose)
        {
            if (_clickCall != null)
            {
                _clickCall(_curInfo.PetId, true);
            }
        }
    }
}
