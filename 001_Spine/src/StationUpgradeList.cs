/// <summary>
/// List of StationUpgradeItem rows that reports StationUpgradeInfo's type name as its class name.
/// </summary>
public class StationUpgradeList : DataListObject<StationUpgradeItem>{

    protected override string GetClassName()
    {
        return typeof(StationUpgradeInfo).ToString();
    }
}
