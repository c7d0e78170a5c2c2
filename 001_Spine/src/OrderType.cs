/// <summary>
/// The town's workshops that take orders. The cafe is the cook's workshop, so Cafe and Cook are one value, and it is
/// value 0, the first branch of UIRDPanel.Init.
/// </summary>
public enum OrderType
{
    Cook,
    Cafe = Cook,
    BlackSmith,
    Shield,
    Cloth,
    Magic,
    Home,
}
