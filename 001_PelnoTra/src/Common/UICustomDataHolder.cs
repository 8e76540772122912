/*
 * Attaches an arbitrary object payload to a GameObject through a component, reusing an existing
 * holder or adding one on first request.
 */
using UnityEngine;

namespace Common
{
    public class UICustomDataHolder : NGUIMonoBehaviour
    {
        public object data { get; set; }

        public static UICustomDataHolder Get(GameObject go)
        {
            var holder = UICustomDataHolder.GetComponent<UICustomDataHolder>(go);
            if (holder == null)
                holder = go.AddComponent<UICustomDataHolder>();
            return holder;
        }
    }
}
