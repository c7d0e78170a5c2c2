/// <summary>
/// Serves campaign rows, keyed in the query center by CampaignInfo's full name.
/// </summary>
public class CampaignList : DataListObject<CampaignItem>
{
    protected override string GetClassName()
    {
        return typeof(CampaignInfo).ToString();
    }
}
