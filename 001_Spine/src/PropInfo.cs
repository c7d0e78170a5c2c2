/// <summary>
/// Table record for an in-level prop; each action goes with its own parameter array.
/// </summary>
public class PropInfo : DataItemInfo {

    public string name; //道具名称
    public string prefab; //道具预制体
    public string BornSound; //道具弹出时的声音
    public string InteractSound; //道具被吃掉的声音
    public int epCost; //使用技能需要消耗的EP数量
    public string action; //道具第一固定属性
    public string[] actionPara; //道具第一属性参数
    public string action2; //道具第二固定属性
    public string[] action2Para; //道具第二属性参数
    public string NameIds; //道具名称
    public string DesIds; //道具描述
    /// <summary>
    /// When true the prop is used at once instead of being picked up.
    /// </summary>
    public bool UseInteract; //道具是否直接使用而不是拾取
    
}
