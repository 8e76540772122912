/*
 * Keeps a static list of registered callbacks and runs them in registration order each time Sweep
 * is called; nothing here removes an entry.
 */
using System;
using System.Collections.Generic;

namespace Common
{

    public static class SimplePoolSweeper
    {
        private static List<Action> sweepActionList = new List<Action>();

        public static void Sweep()
        {
            for (int i = 0; i < sweepActionList.Count; ++i)
            {
                sweepActionList[i].Invoke();
            }
        }

        public static void Register(Action sweepAction)
        {
            sweepActionList.Add(sweepAction);
        }
    }

}
