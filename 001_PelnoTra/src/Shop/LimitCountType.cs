/*
 * Kinds of purchase count limit: none, per role, per server, per role per day.
 */
using UnityEngine;

namespace Shop
{
    internal enum LimitCountType
    {
        TypeNone = 0,
        TypeRole,
        TypeAllServer,
        TypeRoleOneDay = 3,
    }
}
