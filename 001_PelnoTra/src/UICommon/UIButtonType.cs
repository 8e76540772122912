/*
 * Actions a UI button can perform, with None as 0.
 */
using UnityEngine;

namespace UICommon
{
    public enum UIButtonType:int
    {
        None = 0,
        Use,
        Remove,
        MoveIn,
        MoveOut,
        Dress,
        Discharge,
        Recover,
        Lock,
    }
}
