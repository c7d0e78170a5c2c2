public class CONST
{
    /// <summary>
    /// These are the grid cell width and height, likely in world units; the map, its cells and the
    /// level camera are laid out by them.
    /// </summary>
    public const float CELL_WIDTH = 1.43f;
    public const float CELL_HEIGHT = 0.97f;
    public const int MAX_CAPACITY = 1;
    public const int MAX_DROP_TYPE = 5;
}
