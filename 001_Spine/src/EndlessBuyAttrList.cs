/// <summary>
/// Serves endless attribute rows, registered under EndlessBuyAttrInfo's full type name.
/// </summary>
public class EndlessBuyAttrList : DataListObject<EndlessBuyAttrItem>
{
    protected override string GetClassName()
    {
        return typeof (EndlessBuyAttrInfo).ToString();
    }
}
