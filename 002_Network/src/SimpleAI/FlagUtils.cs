/*
 * Tests, sets and clears bit flags packed into an int.
 */
using UnityEngine;

namespace SimpleAI
{
    public static class FlagUtils
    {
        public static bool TestFlag(int flags, int flag) {
            return (flags & flag) != 0;
        }

        public static int SetFlag(int flags, int flag) {
            // `flags` is a copy, so callers must store the returned value.
            return (flags |= flag);
        }

        public static int ClearFlag(int flags, int flag) {
            return (flags &= ~flag);
        }
    }
}
