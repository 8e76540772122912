/*
 * Slot kinds start at 6, so OffhandType is 7 and ClothesType is 8; OffHandType is a second
 * spelling of 7.
 */
namespace Fashion
{
    public enum FashionType
    {
        WeaponType = 6,
        OffhandType,
        ClothesType,
        OffHandType = OffhandType,
    }
}
