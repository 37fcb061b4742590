/// <summary>
/// Currencies of the game: DNA and level points.
/// </summary>
public class Currency
{
    public enum eCurrency
    {
        DNA,
        LVL
    }
}
