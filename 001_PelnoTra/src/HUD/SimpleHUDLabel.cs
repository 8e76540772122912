/*
 * Keeps text labels over world positions and recycles their GameObjects through two static pools
 * keyed by an integer index. Each instance holds at most one label at a time. SetHUDLabel takes a
 * label from the free pool, or instantiates the prefab that is loaded once for all instances.
 * Destroy parks the label far along -Z and returns it to the free pool, and ReleaseDatas destroys
 * every pooled label. UpdatePos projects a world position to a HUD position through static scratch
 * vectors shared by all labels.
 */
using UnityEngine;
using static Common.CommonHelper.ContainerUtils;
using System;
using Common.CommonHelper;
namespace HUD
{
    public class SimpleHUDLabel
    {
        public SimpleHUDLabel(string labelText)
        {
            // The prefab reference is static, so it is loaded at most once. If no HUDPlayer exists
            // yet, later constructors try again; until then only labels already in the free pool
            // can be handed out.
            if (m_cacheLabelComponent == null
                && HUDPlayer.Instance != null)
            {
                m_cacheLabelComponent = Common.CommonHelper.UIHelps.GetGameObject(HUDPlayer.Instance.cachedTransform, "Prefabs/HUDLabel");
            }
            SetHUDLabel(labelText);
        }
        UILabel m_HUDLabel = null;
        Transform m_labelTrans = null;
        int m_index = 0;
        static GameObject m_cacheLabelComponent = null;

        /// <summary>
        /// Only grows, so a newly instantiated label never takes a key already held in either pool.
        /// </summary>
        static int _baseIndex = 0;
        static Common.CommonHelper.ContainerUtils.DictionaryOptimised<int, UILabel> ms_usingLabel = new DictionaryOptimised<int, UILabel>();
        static Common.CommonHelper.ContainerUtils.DictionaryOptimised<int, UILabel> ms_freeLable = new DictionaryOptimised<int, UILabel>();
        /// <summary>
        /// (0, 0, -10000): returned labels are moved here rather than deactivated.
        /// </summary>
        static Vector3 ms_hidingPos = Vector3.back * 10000;

        public static SimpleHUDLabel CreateHUDEntity(string labelText)
        {
            return new SimpleHUDLabel(labelText);
        }
        public void UpdatePos(ref HUDCameraInfo cameraInfo, Vector3 followingObjectworldPos, Vector3 localOffset)
        {
            if (m_HUDLabel != null)
            {
                // These scratch vectors are static and shared by every label, so each call
                // overwrites the previous label's result, and it must be applied before the next
                // call.
                _targetWorldPos = followingObjectworldPos;
                _targetViewPos = HUDHelper.HUD_Impossible_Position;
                HUDHelper.WorldPosToHudPos(ref cameraInfo, ref _targetWorldPos, ref _targetViewPos, ref _targetProjPos);
                m_labelTrans.position = _targetViewPos;

                // The position is set in world space first, then the offset is added in the
                // parent's local units.
                m_labelTrans.localPosition += localOffset;
            }
        }
        public void SetHUDLabel(string labelText)
        {
            string addLabelText = labelText ?? string.Empty;
            if (m_HUDLabel == null)
            {
                GetNewUILabel();
            }
            if (m_HUDLabel != null)
            {
                m_HUDLabel.text = addLabelText;
                // Resetting localPosition also pulls a recycled label back from ms_hidingPos until
                // the next UpdatePos.
                m_labelTrans.localPosition = Vector3.zero;
            }
        }
        void GetNewUILabel()
        {
            // The visitor writes each non-null free label it reaches into m_HUDLabel and m_index,
            // so a pooled label is preferred over instantiating a new one.
            ms_freeLable.ForEach(func_GetFreeLable);
            if (m_HUDLabel == null && m_cacheLabelComponent != null)
            {
                HUDPlayer JS = Singleton<HUDTextMonoBehaviour>.Instance.JS;
                if (JS != null)
                {
                    Transform anchor = JS.anchor;
                    if (anchor != null)
                    {
                        GameObject showTextObject = m_cacheLabelComponent;
                        if (showTextObject != null)
                        {
                            GameObject go = HUDHelper.AddChild(anchor.gameObject, showTextObject);
                            if (go != null)
                            {
                                m_HUDLabel = go.GetComponent<UILabel>();
                                if (m_HUDLabel != null)
                                    m_index = _baseIndex++;
                            }
                        }
                    }
                }
            }
            if (m_HUDLabel != null)
            {
                m_labelTrans = m_HUDLabel.cachedTransform;
                // Whichever path produced the label, it is registered as in use under m_index. For
                // a freshly instantiated label the Remove finds nothing.
                ms_usingLabel.Add(m_index, m_HUDLabel);
                ms_freeLable.Remove(m_index);
            }

        }
        public void Destroy()
        {
            if (m_HUDLabel != null)
            {
                // The GameObject stays alive and attached, and only its position hides it.
                m_labelTrans.localPosition = ms_hidingPos;
                ms_freeLable.Add(m_index, m_HUDLabel);
                ms_usingLabel.Remove(m_index);
                // Clearing the reference makes a repeated Destroy do nothing and lets a later
                // SetHUDLabel fetch a label again, possibly a different one.
                m_HUDLabel = null;
            }

        }
        public static void ReleaseDatas()
        {
            // Destroys labels still in use as well as free ones. The cached prefab reference is
            // kept.
            ms_usingLabel.ForEach(action_ReleaseDatas);
            ms_freeLable.ForEach(action_ReleaseDatas);
            ms_usingLabel.Clear();
            ms_freeLable.Clear();
        }
        static Action<int, UILabel> _action_ReleaseDatas = null;
        /// <summary>
        /// The delegate is cached statically, so ReleaseDatas does not allocate a new one on each
        /// call.
        /// </summary>
        static Action<int, UILabel> action_ReleaseDatas
        {
            get
            {
                if (_action_ReleaseDatas == null)
                {
                    _action_ReleaseDatas = (_key, _label) =>
                    {
                        if (_label != null)
                        {
                            UnityEngine.GameObject.Destroy(_label.gameObject);
                        }
                    };
                }
                return _action_ReleaseDatas;
            }
        }
        static Vector3 _targetWorldPos = Vector3.zero;
        static Vector3 _targetViewPos = Vector3.zero;
        static Vector2 _targetProjPos = Vector2.zero;
        Func<int, UILabel, bool> _func_GetFreeLable = null;
        /// <summary>
        /// Per instance because the lambda writes this instance's fields. It is built on first use
        /// and reused afterwards.
        /// </summary>
        Func<int, UILabel, bool> func_GetFreeLable
        {
            get
            {
                if (_func_GetFreeLable == null)
                {
                    _func_GetFreeLable = (_key, _label) =>
                    {
                        if (_label != null)
                        {
                            m_index = _key;
                            m_HUDLabel = _label;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    };
                }
                return _func_GetFreeLable;
            }
        }
    }
}
