/// <summary>
/// Plain data pairing a pack number with a diamond count.
/// </summary>
public class SkuInfo
{
    public int Pack;
    public int Diamond;
}
