/// <summary>
/// Text colours that UIColor turns into a Color or a hex string.
/// </summary>
public enum ColorName
{
    Red,
    Green,
}
