/// <summary>
/// The town's workshops that take orders. The cafe is the cook's workshop, so Cafe and Cook are one value.
/// </summary>
public enum OrderType
{
    BlackSmith,
    Shield,
    Cloth,
    Magic,
    Home,
    Cook,
    Cafe = Cook,
}
