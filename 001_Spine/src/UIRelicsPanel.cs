/*
 * Shows a relic's name and description and spends the player's EP to use it. Init looks the relic
 * up by key and greys the button when EP is short. OnClick checks EP again and refuses
 * item-granting relics that would overflow the game package. It then either hands a targeted
 * attack to LevelManager or deducts EP and runs the action at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;

public class UIRelicsPanel : UIPanel
{
    public Text NameText;
    public Text DesText;
    public Image ButtonImage;
    private RelicsInfo _relicInfo;
    public GameObject TutorialObject;

    public void Init(string key)
    {
        var id = DataManager.Instance.GetId<RelicsInfo>(key);
        _relicInfo = DataManager.Instance.GetData<RelicsInfo>(id);
        // For an unknown key, Init returns and the texts keep whatever they showed before.
        if (_relicInfo == null)
        {
            return;
        }
        NameText.text = L10n.Table[_relicInfo.NameIds];
        DesText.text = L10n.Table[_relicInfo.DesIds];
        // The grey colour is only visual; OnClick makes its own EP check.
        if (LevelManager.Instance.GetPlayer().ActorEP < _relicInfo.EpCost)
        {
            ButtonImage.color = Color.gray;
        }
    }

    public void OnClick()
    {
        if (LevelManager.Instance.GetPlayer().ActorEP >= _relicInfo.EpCost)
        {
            // FunctionPara[1] is the number of items to be added; with 8 occupied, 3 added and a
            // capacity of 10, the relic is refused and no EP is spent.
            if (_relicInfo.Function == "GetItemFromGroup" &&
                LevelPropsManager.Instance.GetPackageOccupy() + int.Parse(_relicInfo.FunctionPara[1]) > SaveDataManager.Instance.GamePackageCapacity)
            {
                UIManager.Instance.OpenMessageBox("", L10n.Table["ids_inventory_full"]);
                return;
            }
            // Targeted relics do not deduct EP here; the cost goes to ElementalAtkReady along with
            // the count, value and curse.
            if (_relicInfo.needTarget)
            {
                var count = 0;
                if (_relicInfo.Function == "AtkChangeEnemy")
                {
                    // Parsing with the invariant culture reads "0.5" the same way under any device
                    // locale.
                    float value = float.Parse(_relicInfo.FunctionPara[0], CultureInfo.InvariantCulture);
                    count = int.Parse(_relicInfo.FunctionPara[1]);
                    LevelManager.Instance.ElementalAtkReady(_relicInfo.Function, count, true, _relicInfo.EpCost, value, 0);
                }
                else if (_relicInfo.Function == "LeechAndCurseAtk")
                {
                    float value = float.Parse(_relicInfo.FunctionPara[2], CultureInfo.InvariantCulture);
                    var curse = int.Parse(_relicInfo.FunctionPara[3]);
                    // The integer Random.Range excludes its upper bound, so the +1 makes it
                    // inclusive: "2" and "4" yield 2, 3 or 4.
                    count = Random.Range(int.Parse(_relicInfo.FunctionPara[0]), int.Parse(_relicInfo.FunctionPara[1]) + 1);
                    LevelManager.Instance.ElementalAtkReady(_relicInfo.Function, count, true, _relicInfo.EpCost, value, curse);
                }
                else
                {
                    count = Random.Range(int.Parse(_relicInfo.FunctionPara[0]), int.Parse(_relicInfo.FunctionPara[1]) + 1);
                    LevelManager.Instance.ElementalAtkReady(_relicInfo.Function, count, true, _relicInfo.EpCost, 0f, 0);
                }
                GameEventDispatcher.Instance.Call(EventNames.HideHud, new EventArgs());
                ClosePanel();
            }
            else
            {
                // EP is deducted before the action runs.
                LevelManager.Instance.GetPlayer().ChangeEP(-_relicInfo.EpCost);
                levelActionManager.Instance.DoAction(_relicInfo.Function, _relicInfo.FunctionPara);
                ClosePanel();
            }
        }
        else
        {
            Log.Debug("Not have enough EP!");
        }
    }

    public void ClosePanel()
    {
        UIManager.Instance.CloseUI(UINames.UI_RELICS_PANEL);
    }
}
