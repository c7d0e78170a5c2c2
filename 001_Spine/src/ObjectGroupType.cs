/// <summary>
/// Kind of the objects an ObjectGroupItem row lists; stored by value in the serialized rows.
/// </summary>
public enum ObjectGroupType
{
    Enemy,
    Interaction,
    Shrine,
    Res,
    Props,
    Trap,
    Exit,
}
