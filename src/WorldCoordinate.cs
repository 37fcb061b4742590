/// <summary>
/// Names two short codes, 0 for world space and 1 for local space.
/// </summary>
public class WorldCoordinate
{
    public const short World = 0;
    public const short Local = 1;
}
