/// <summary>
/// Serves in-app purchase rows, registered under IAPInfo's full type name.
/// </summary>
public class IAPList : DataListObject<IAPItem>
{
    protected override string GetClassName()
    {
        return typeof(IAPInfo).ToString();
    }
}
