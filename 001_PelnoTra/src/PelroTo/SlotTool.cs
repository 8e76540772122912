using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// Named attach points (slots) on a model: effects, weapons and riders are bound to these
    /// child transforms. A slot is found by its transform name anywhere under the model root.
    /// </summary>
    public static class SlotTool
    {
        // The number is what the data tables store (e.g. buff effect slots).
        public enum Slot
        {
            UnDefined = -1,
            Origin = 0,
            Hit = 1,
            Head = 2,
            LeftWeapon = 3,
            RightWeapon = 4,
            MountSit = 5,
            MountSit2 = 6,
            Slot_1 = 7,
            Slot_2 = 8,
        }

        private static readonly string[] ms_slotNames =
        {
            "p_m_origin",
            "slot_hit",
            "p_m_head",
            "p_m_handl",
            "p_m_handr",
            "slot_p",
            "slot_p_2",
            "slot_1",
            "slot_2",
        };

        public static string GetSlotName(Slot slot)
        {
            int index = (int)slot;
            if (index < 0 || index >= ms_slotNames.Length)
            {
                return string.Empty;
            }
            return ms_slotNames[index];
        }

        public static Slot GetSlot(string name)
        {
            for (int i = 0; i < ms_slotNames.Length; i++)
            {
                if (ms_slotNames[i] == name)
                {
                    return (Slot)i;
                }
            }
            return Slot.UnDefined;
        }

        /// <summary>
        /// Looks the slot up in the model's slot cache (the given one, else the one on root), then
        /// searches the children by name.
        /// </summary>
        public static Transform GetSlotTransform(Transform root, Slot slot, ModelInfoCache mi = null)
        {
            return GetSlotTransform(root, GetSlotName(slot), mi);
        }

        public static Transform GetSlotTransform(Transform root, string name, ModelInfoCache mi = null)
        {
            if (root == null)
            {
                return null;
            }
            if (mi == null)
            {
                mi = root.GetComponent<ModelInfoCache>();
            }
            return FindSlotTransform(root, name, mi);
        }

        public static Transform FindSlotTransform(Transform root, Slot slot, ModelInfoCache mi = null)
        {
            return FindSlotTransform(root, GetSlotName(slot), mi);
        }

        public static Transform FindSlotTransform(Transform root, string name, ModelInfoCache mi = null)
        {
            if (root == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (mi != null)
            {
                Transform cached = mi.GetSlot(name);
                if (cached != null)
                {
                    return cached;
                }
            }
            return FindChildDeep(root, name);
        }

        private static Transform FindChildDeep(Transform parent, string name)
        {
            if (parent.name == name)
            {
                return parent;
            }
            Transform child = parent.Find(name);
            if (child != null)
            {
                return child;
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform found = FindChildDeep(parent.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
