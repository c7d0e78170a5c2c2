/// <summary>
/// Serves interaction rows, registered under InteractionInfo's full type name.
/// </summary>
public class ObjectInteractionList : DataListObject<ObjectInteractionItem>
{
    protected override string GetClassName()
    {
        return typeof(InteractionInfo).ToString();
    }
}
