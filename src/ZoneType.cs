/// <summary>
/// Two kinds of zone; None comes first, so it is the default.
/// </summary>
public enum ZoneType
{
    None,
    Laboratory
}
