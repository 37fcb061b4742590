/// <summary>
/// Damage reason given as plain text, for deaths that no monster caused (e.g. the sand worm).
/// </summary>
public class TextDamageReason : IDamageReason
{
    private string _reason;
    private string _damagerName;

    public TextDamageReason(string reason, string damagerName)
    {
        _reason = reason;
        _damagerName = damagerName;
    }

    public string GetDamageReason()
    {
        return _reason;
    }

    public string GetDamagerName()
    {
        return _damagerName;
    }
}
