
/// <summary>
/// Four hit specs numbered 0 to 3. The values are consecutive, not powers of two, so they are not
/// laid out to combine as bit flags.
/// </summary>
public enum HitSpec
{
	Normal = 0,
	NoParry = 1,
	NoDodge = 2,
	NoBlock = 3,
}
