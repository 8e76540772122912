/*
 * Equipment and item categories; each ends with Count, which is 3, the number of categories.
 */
using UnityEngine;

namespace UICommon
{
    public enum EquipType
    {
        Common = 0,
        Particular,
        Suit,
        Count
    }

    public enum ItemType
    {
        Equipment = 0,
        Item,
        Fashion,
        Count
    }
}
