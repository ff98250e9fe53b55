/// <summary>
/// Two button image styles, ORANGE and GRAY.
/// </summary>
public enum ButtonImageType
{
    ORANGE,
    GRAY
}
