/// <summary>
/// The equipment slots that refining raises, in the order their per-slot levels arrive. All names
/// the bonus every slot gives together and follows the slots; Max is the number of slots.
/// </summary>
public enum RefineryType
{
    Weapon = 0,
    Ring = 1,
    Necklace = 2,
    Earring = 3,
    Chest = 4,
    Belt = 5,
    Shoes = 6,
    Cape = 7,
    All = 8,
    Max = 8,
}
