using UnityEngine;

public class levelActionManager : MonoBehaviour
{
    private static levelActionManager __inst;
    public static levelActionManager Instance { get { return __inst; } }
    void Awake() { __inst = this; }
    public void DoAction(string actionName, string[] actionPara) { }
    public bool GetItemFromGroupAction(string group, string num, int row, int col) { return false; }
}
