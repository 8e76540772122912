/*
 * Keeps open UI scenes grouped by type, each type owning a list of slots addressed by index, so
 * several instances of one scene type can be open side by side. Add fills a slot and pads the list
 * with nulls to reach it. Get reads a slot back by generic type or by type name. Remove closes one
 * scene and trims trailing empty slots. CloseAll and DestroyAll pass every stored scene to the UI
 * manager and then forget them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    class UIGroup
    {
        /// <summary>
        /// Each list is indexed by the caller's slot number and empty slots are null. Remove trims
        /// only nulls at the end, so a list can still hold nulls in the middle.
        /// </summary>
        Dictionary<Type, List<UIScene>> m_dict = new Dictionary<Type, List<UIScene>>();
        public void CloseAll(bool playAnime = true)
        {
            foreach (var list in m_dict)
            {
                for (int i = 0; i < list.Value.Count; i++)
                {
                    var scene = list.Value[i];
                    if (scene != null)
                    {
                        Singleton<Common.UIManager>.Instance.CloseScene(scene, playAnime);
                    }
                }
            }
            // The dictionary is cleared after the loop rather than during it, because changing a
            // dictionary while enumerating it throws.
            m_dict.Clear();
        }
        public void DestroyAll()
        {
            foreach (var list in m_dict)
            {
                for (int i = 0; i < list.Value.Count; i++)
                {
                    if (list.Value[i] != null)
                    {
                        var scene = list.Value[i];
                        Singleton<Common.UIManager>.Instance.DestroyScene(scene, false);
                    }
                }
            }
            m_dict.Clear();
        }
        public bool Remove(Type type, int index = 0)
        {
            List<UIScene> list = null;
            // An unknown type reports false. A known type reports true even when the index held
            // nothing to close.
            if (false == m_dict.TryGetValue(type, out list))
            {
                return false;
            }
            if (index >= 0 && index < list.Count && list[index] != null)
            {
                Singleton<Common.UIManager>.Instance.CloseScene(list[index], true);
                list[index] = null;
            }
            // Counts nulls from the end: for [A, null, B], removing index 2 leaves [A, null,
            // null], so two trailing nulls are cut and [A] remains.
            int nullInLast = 0;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i] != null)
                    break;
                nullInLast++;
            }
            if (nullInLast > 0)
            {
                list.RemoveRange(list.Count - nullInLast, nullInLast);
            }
            return true;
        }
        public bool Add(Type type, UIScene scene, int index = 0)
        {
            List<UIScene> list = null;
            if (false == m_dict.TryGetValue(type, out list))
            {
                list = new List<UIScene>();
                m_dict.Add(type, list);
            }
            // Pads with nulls so the slot exists: with 1 entry and index 3, nulls are added at
            // positions 1, 2 and 3.
            if (index + 1 > list.Count)
            {
                for (int i = list.Count; i < index + 1; i++)
                {
                    list.Add(null);
                }
            }
            // A taken slot is kept and false is returned. The new scene replaces the old one only
            // if the old scene or its game object is gone, or the object sits on the Destroyed
            // layer.
            if (list[index] != null && list[index].gameObject != null && list[index].gameObject.layer != PelroTo.LayerUtils.Destroyed)
                return false;

            list[index] = scene;
            return true;
        }
        public T Get<T>(int index = 0) where T : UIScene
        {
            List<UIScene> list = null;
            if (m_dict.TryGetValue(typeof(T), out list))
            {
                if (list != null && index >= 0 && index < list.Count)
                {
                    // Returns null both for a missing slot and for a scene of another class, since
                    // the as cast yields null on a mismatch.
                    return list[index] as T;
                }
            }
            return null;
        }
        public UIScene Get(string fullTypeName, int index = 0)
        {
            Type type = null;
            // If the name resolves to no type, the method returns null without reading the
            // dictionary.
            Common.TypeHelper.TryFindType(fullTypeName, out type);
            if(type != null)
            {
                List<UIScene> list = null;
                if (m_dict.TryGetValue(type, out list))
                {
                    if (list != null && index >= 0 && index < list.Count)
                    {
                        return list[index];
                    }
                }
                return null;
            }
            return null;
        }
    }
}
