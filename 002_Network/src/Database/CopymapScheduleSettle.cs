/*
 * Adds show-type selection and the loader for the "collect" field to CopymapScheduleSettle.
 * ReadOne reaches the loader through CopymapScheduleSettleEx, and the loader appends pairs to
 * m_lstCopyScheduleCollection.
 */
using System.Collections.Generic;

namespace Database {
public partial class CopymapScheduleSettle {

  public TaskNew.ShowTypeAndShowGroup GetShowType()
  {
    //kind 1
    if (play_show1 != noShowType)
      return new TaskNew.ShowTypeAndShowGroup (TaskNew.ShowType.ShowType1, play_show1);

    //kind 2
    if (play_show2 != noShowType)
      return new TaskNew.ShowTypeAndShowGroup (TaskNew.ShowType.ShowType2, play_show2);

    return null;
  }

  internal static void LoadComplexField_collection(CopymapScheduleSettle data, UniLuax.LuaDatabase.Query q) {
    UniLua.ILuaState l = q.LuaState;
    int oldTop = l.GetTop ();

    try {
      q.GetField ("collect");

      if (l.IsTable (-1)) {
        int tableIndex = l.GetTop ();
        int count = l.RawLen (tableIndex);

        if (count > 0) {

          for (int i = 1; i <= count; ++i) {
            
            l.RawGetI (tableIndex, i);

            if (l.IsTable (-1)) {

              int len = l.RawLen (-1);
              // Only two-element entries become a (key, value) pair, and a nil element is read as
              // 0. For example, collect = {{101, 3}, {102}} adds only (101, 3). Each RawGetI push
              // is popped again, so the pair table stays at -1.
              if (len == 2) {

                l.RawGetI (-1, 1);
                int key = 0;
                int value = 0;

                if (!l.IsNil(-1))
                {
                  key = l.ToInteger (-1);
                }
                l.Pop (1);

                l.RawGetI (-1, 2);
                if (!l.IsNil(-1))
                {
                  value = l.ToInteger (-1);
                }

                l.Pop (1);

                data.m_lstCopyScheduleCollection.Add (new KeyValuePair<int, int> (key, value));
              
              }
            }

            l.Pop (1);
          }
        
        }

      }

    } finally {
      l.SetTop (oldTop);
    }
  }

}

}
