/// <summary>
/// Adds nothing to DataInfo; ExitInfo and LevelInfo derive from it.
/// </summary>
public class DataItemInfo : DataInfo
{
}
