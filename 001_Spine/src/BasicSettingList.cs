/// <summary>
/// Serves basic setting rows, registered under BasicSettingInfo's full type name.
/// </summary>
public class BasicSettingList : DataListObject<BasicSettingItem>
{
    protected override string GetClassName()
    {
        return typeof(BasicSettingInfo).ToString();
    }
}
