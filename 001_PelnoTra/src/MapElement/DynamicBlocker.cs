/*
 * A scene object that switches a navigation blocker in scene.navigator on and off, and posts a
 * configured message through the scene messenger on each switch. OnInitilaize loads an optional
 * visual through VFXManager, parses the open and close messages, registers the blocker and then
 * calls Close, so the object starts out blocking. Open disables the blocker and hides the visual,
 * and Close enables it and shows the visual. Each posts its message only when the navigator
 * reports success. SaveData and LoadData write and read the configuration in one fixed order, and
 * OnUninitialize removes the blocker and releases the visual.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Common;
using UnityEngine;
using PelroTo;
using MapElement;
using Network.Messages;

namespace MapElement
{
    /// <summary>
    /// Runs Unity callbacks in the editor as well, so enabling or disabling the component there
    /// also calls Close or Open.
    /// </summary>
    [ExecuteInEditMode]
    [AddComponentMenu("GameMapEditer/MapObject/DynamicBlocker")]

    public class DynamicBlocker : SceneObject , ITriggerBehavior
    {
        /// <summary>
        /// VFX and Model are loaded the same way, through LoadVFX in OnInitilaize. None loads no
        /// visual.
        /// </summary>
        public enum ModelType
        {
            None,
            VFX,
            Model,
        }

        /// <summary>
        /// Inactive is only the starting value. StateChange moves between Enabled, where the path
        /// is blocked and the visual shown, and Disable, where the path is open and the visual
        /// hidden.
        /// </summary>
        protected enum State
        {
            Inactive,
            Enabled,
            Disable,
        }

        public ModelType m_modeType = ModelType.None;
        public string m_modelResourcePath= string.Empty;
        /// <summary>
        /// Offset, Euler rotation in degrees and scale are applied to the visual as local values
        /// under this object by UpdateModelTransform.
        /// </summary>
        public Vector3 m_modelOffset = Vector3.zero;
        public Vector3 m_modelRotation = Vector3.zero;
        public Vector3 m_modelScale = Vector3.one;

        /// <summary>
        /// With None, BlockerInitCheck registers nothing and the blocker id stays 0.
        /// </summary>
        public DyBlockType m_type = DyBlockType.AABB;
        /// <summary>
        /// Only the Circle shape reads the radius. AABB and OBB read m_size instead.
        /// </summary>
        public float m_radius = 1;
        public Vector2 m_size = Vector2.one;

        /// <summary>
        /// The attribute index ties this field to the Open case of GetMessageId and SetMessageId.
        /// The close fields below are tied to the Close case in the same way.
        /// </summary>
        [TriggerBehaviorMessageId((int)TriggerBehaviorMessageType.Open)]
        public string m_openMessageId = string.Empty;
        [TriggerBehaviorMessageFromat((int)TriggerBehaviorMessageType.Open)]
        public string m_openArgFormat = string.Empty;
        /// <summary>
        /// The arguments are joined with commas into one string for Message.Parse. A null or empty
        /// list gives an empty argument string.
        /// </summary>
        public List<string> m_openArgs = null;
        /// <summary>
        /// Passed to PostMessage as the delay of the open message.
        /// </summary>
        public float m_openDelayTime = 0;
        [TriggerBehaviorMessageId((int)TriggerBehaviorMessageType.Close)]
        public string m_closeMessageId = string.Empty;
        [TriggerBehaviorMessageFromat((int)TriggerBehaviorMessageType.Close)]
        public string m_closeArgFormat = string.Empty;
        public List<string> m_closeArgs = null;
        public float m_closeDelayTime = 0;

        /// <summary>
        /// While UnDefine, DoTriggerOpen and DoTriggerClose post nothing. An id stays UnDefine when
        /// its message id string is empty or its parse throws.
        /// </summary>
        protected PelroTo.MessageId m_openMsgId = PelroTo.MessageId.UnDefine;
        protected PelroTo.MessageId m_closeMsgId = PelroTo.MessageId.UnDefine;
        /// <summary>
        /// Filled once by Message.Parse in InitParams and sent with every message of that kind.
        /// </summary>
        protected PelroTo.Message.Params  m_openMsgParams = new Message.Params();
        protected PelroTo.Message.Params m_closeMsgParams = new Message.Params();

        /// <summary>
        /// 0 means no blocker is registered yet. BlockerInitCheck only registers while it is 0.
        /// </summary>
        protected int m_pathBlockerId = 0;
        protected State m_state = State.Inactive;
        /// <summary>
        /// Holds the loaded visual for both the VFX and the Model types.
        /// </summary>
        protected VFXBase m_vfx;

        void Start()
        {
        }

        #region ITriggerBehavior
        /// <summary>
        /// The index is cast to TriggerBehaviorMessageType. Any value other than Open or Close
        /// reads as an empty string, and the setters ignore it.
        /// </summary>
        public string GetMessageId(int index)
        {
            switch ((TriggerBehaviorMessageType)index)
            {
                case TriggerBehaviorMessageType.Open: return m_openMessageId;
                case TriggerBehaviorMessageType.Close: return m_closeMessageId;
            }
            return string.Empty;
        }

        public void SetMessageId(int index, string id)
        {
            switch ((TriggerBehaviorMessageType)index)
            {
                case TriggerBehaviorMessageType.Open : m_openMessageId = id; break;
                case TriggerBehaviorMessageType.Close : m_closeMessageId = id; break;
            }
        }


        public string GetMessageFormat(int index)
        {
            switch ((TriggerBehaviorMessageType)index)
            {
                case TriggerBehaviorMessageType.Open : return m_openArgFormat;
                case TriggerBehaviorMessageType.Close : return m_closeArgFormat;
            }
            return string.Empty;
        }

        public void SetMessageFormat(int index, string format)
        {
            switch ((TriggerBehaviorMessageType)index)
            {
                case TriggerBehaviorMessageType.Open : m_openArgFormat = format; break;
                case TriggerBehaviorMessageType.Close : m_closeArgFormat = format; break;
            }
        }
        #endregion

        #region
        /// <summary>
        /// Registers the blocker lazily and at most once, at the object's position on the XZ plane.
        /// It does nothing when an id exists, the type is None or there is no scene. It returns
        /// true whenever an id is held, whether it is new or older.
        /// </summary>
        private bool BlockerInitCheck()
        {
            if (m_pathBlockerId == 0 && m_type != DyBlockType.None && scene != null)
            {
                Vector2 tmpPos = MathLib.ToVector2_XOZ(transform.position);
                switch (m_type)
                {
                    case DyBlockType.AABB:
                        m_pathBlockerId = scene.navigator.AddAABBBlocker(ref tmpPos, ref m_size);
                        break;
                    case DyBlockType.Circle:
                        m_pathBlockerId = scene.navigator.AddCircleBlocker(ref tmpPos, m_radius);
                        break;
                    case DyBlockType.OBB:
                        // The box's direction is the world direction of the transform's local X
                        // axis, put on the ground plane and normalized, so rotation about Y turns
                        // the box and X scale does not change the direction.
                        Vector2 v = MathLib.ToVector2_XOZ(transform.localToWorldMatrix.GetColumn(0));
                        v.Normalize();
                        m_pathBlockerId = scene.navigator.AddOBBBlocker(ref tmpPos, ref m_size, ref v);
                        break;
                }
            }
            return m_pathBlockerId != 0;
        }
        #endregion

        /// <summary>
        /// Disabling the component opens the path and enabling it closes the path. Without a scene
        /// or navigator these calls do nothing.
        /// </summary>
        void OnDisable()
        {
            Open();
        }

        void OnEnable()
        {
            Close();
        }

        /// <summary>
        /// Sets the current state, then shows the visual only in the Enabled state and hides it
        /// otherwise.
        /// </summary>
        private void StateChange(State preState, State curState)
        {
            m_state = curState;
            if (m_vfx != null)
            {
                if (m_state == State.Enabled)
                {
                    m_vfx.gameObject.SetActive(true);
                }
                else
                {
                    m_vfx.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Registers the blocker if needed, then asks the navigator to reset that id's init status.
        /// The navigator gets the id even when it is still 0.
        /// </summary>
        private void ResetBlockerInitStatus()
        {
            if ((scene != null) && (scene.navigator != null))
            {
                if (m_pathBlockerId == 0)
                {
                    BlockerInitCheck();
                }
                scene.navigator.ResetBlockerInitStatus(m_pathBlockerId);
            }
        }
        #region Link
        /// <summary>
        /// Opens the path by disabling the blocker, registering it first if needed. The state
        /// changes and the open message is posted only when DisableBlocker returns true. The method
        /// returns false when there is no scene or navigator, or when the navigator refuses.
        /// </summary>
        public bool Open()
        {
            if ((scene != null) && (scene.navigator != null))
            {
                BlockerInitCheck();
                if (scene.navigator.DisableBlocker(m_pathBlockerId))
                {
                    StateChange(m_state, State.Disable);
                    DoTriggerOpen();
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// The mirror of Open: enables the blocker, shows the visual and posts the close message,
        /// only when EnableBlocker succeeds.
        /// </summary>
        public bool Close()
        {
            
            if ((scene != null) && (scene.navigator != null))
            {
                BlockerInitCheck();
                if (scene.navigator.EnableBlocker(m_pathBlockerId))
                {
                    StateChange(m_state, State.Enabled);
                    DoTriggerClose();
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region Trigger

        /// <summary>
        /// Parses each non-empty message id with its joined arguments, for example open args
        /// ["3","5"] become "3,5". A throw is logged and turns only that side to UnDefine, so the
        /// other side is still parsed. An empty message id leaves that side's parsed id unchanged.
        /// </summary>
        private void InitParams()
        {
            if (!string.IsNullOrEmpty(m_openMessageId))
            {
                try
                {
                    string tarArgStr = string.Empty;
                    if (m_openArgs != null && m_openArgs.Count > 0)
                    {
                        StringBuilder sBuilder = StringUtils.newStringBuilder;
                        sBuilder.Append(m_openArgs[0]);
                        for (int i = 1; i < m_openArgs.Count; i++)
                        {
                            sBuilder.Append(',');
                            sBuilder.Append(m_openArgs[i]);
                        }
                        tarArgStr = sBuilder.ToString();
                    }
                    m_openMsgId = Message.Parse(ref m_openMsgParams, m_openMessageId, tarArgStr);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    m_openMsgId = PelroTo.MessageId.UnDefine;
                }
            }

            if (!string.IsNullOrEmpty(m_closeMessageId))
            {
                try
                {
                    string tarArgStr = string.Empty;
                    if (m_closeArgs != null && m_closeArgs.Count > 0)
                    {
                        StringBuilder sBuilder = StringUtils.newStringBuilder;
                        sBuilder.Append(m_closeArgs[0]);
                        for (int i = 1; i < m_closeArgs.Count; i++)
                        {
                            sBuilder.Append(',');
                            sBuilder.Append(m_closeArgs[i]);
                        }
                        tarArgStr = sBuilder.ToString();
                    }
                    m_closeMsgId = Message.Parse(ref m_closeMsgParams, m_closeMessageId, tarArgStr);
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    m_closeMsgId = PelroTo.MessageId.UnDefine;
                }
            }
        }



        /// <summary>
        /// Posts the open message addressed to id 0, with this object's m_id as sender. A negative
        /// m_id is sent as 0, so -1 gives a fromId of 0.
        /// </summary>
        void DoTriggerOpen()
        {
            if (m_openMsgId != PelroTo.MessageId.UnDefine)
            {
                PelroTo.Messenger messenger = m_scene.msger;
                if (messenger != null)
                {
                    // PostMessage can return null, in which case no address or parameters are set.
                    Message msg = messenger.PostMessage(m_openMsgId, m_openDelayTime);

                    if (msg != null)
                    {
                        msg.toId = 0;
                        msg.fromId = (uint)(m_id > 0 ? m_id : 0);

                        Message.SendParams(msg, m_openMsgParams);
                    }
                }
            }
        }

        void DoTriggerClose()
        {
            if (m_closeMsgId != PelroTo.MessageId.UnDefine)
            {
                PelroTo.Messenger messenger = m_scene.msger;
                if (messenger != null)
                {
                    Message msg = messenger.PostMessage(m_closeMsgId, m_closeDelayTime);
                    if (msg != null)
                    {
                        msg.toId = 0;
                        msg.fromId = (uint)(m_id > 0 ? m_id : 0);

                        Message.SendParams(msg, m_closeMsgParams);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Removes the blocker only if one was registered, then releases the visual through
        /// VFXManager. The last check releases a visual for any m_modeType not handled by the
        /// switch. Each release clears m_vfx, so a visual is never released twice.
        /// </summary>
        protected override void OnUninitialize()
        {
            if (m_pathBlockerId != 0)
            {
                if ((scene != null) && (scene.navigator != null))
                {
                    scene.navigator.RemoveBlocker(ref m_pathBlockerId);
                }
            }

            switch (m_modeType)
            {
                case ModelType.VFX:
                    if (m_vfx != null)
                    {
                        if(VFXManager.Instance != null)
                            VFXManager.Instance.Remove(m_vfx.id);
                        m_vfx = null;
                    }
                    break;
                case ModelType.Model:
                    if (m_vfx != null)
                    {
                        if (VFXManager.Instance != null)
                            VFXManager.Instance.Remove(m_vfx.id);
                        m_vfx = null;
                    }
                    break;
            }
            if (m_vfx != null)
            {
                if (VFXManager.Instance != null)
                    VFXManager.Instance.Remove(m_vfx.id);
                m_vfx = null;
            }
        }

        /// <summary>
        /// Returns a new instance of the prefab at path, or null when the path is empty or nothing
        /// loads there.
        /// </summary>
        private static GameObject LoadModelPrefab(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            GameObject prefab = AssetsUtils.ResourcesLoad(path, null) as GameObject;
            if (prefab == null)
            {
                return null;
            }
            GameObject instance = GameObject.Instantiate(prefab) as GameObject;
            return instance;
        }

        /// <summary>
        /// Returns null for an empty path. Otherwise it uses VFXManager.Instance without a null
        /// check, unlike OnUninitialize.
        /// </summary>
        private static VFXBase LoadVFX(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            var vfx = VFXManager.Instance.Load(path);
            return vfx;
        }
        /// <summary>
        /// Re-applies the offset, rotation and scale fields to the visual. This can be called again
        /// after they change, and does nothing without a visual.
        /// </summary>
        public void UpdateModelTransform()
        {
            if (m_vfx != null)
            {
                var tran = m_vfx.transform;
                tran.localPosition = m_modelOffset;
                tran.localRotation = Quaternion.Euler(m_modelRotation);
                tran.localScale = m_modelScale;
            }
        }

        /// <summary>
        /// The order matters. The visual is loaded first so Close can show it, and messages are
        /// parsed before Close so its close message can be posted. The blocker is registered and
        /// reset before Close enables it.
        /// </summary>
        protected override void OnInitilaize()
        {
            if (!string.IsNullOrEmpty(m_modelResourcePath))
            {
                switch (m_modeType)
                {
                    case ModelType.VFX:
                    case ModelType.Model:
                        m_vfx = LoadVFX(m_modelResourcePath);
                        if (m_vfx != null)
                        {
                            // The visual is parented before UpdateModelTransform so the values it
                            // sets are local to this object.
                            m_vfx.transform.parent = transform;
                            UpdateModelTransform();
                        }
                        break;
                }
            }

            InitParams();
            ResetBlockerInitStatus();
            Close();
        }

        /// <summary>
        /// Writes after the base data in a fixed order that LoadData must read back exactly. Both
        /// enums are stored as Int16.
        /// </summary>
        public override void SaveData(BinaryWriter w)
        {
            base.SaveData(w);

            MessageSerializer.Write_Int16(w, (short)m_modeType);
            MessageSerializer.Write_String(w, m_modelResourcePath);
            MessageSerializer.Write_Vector3(w, m_modelOffset);
            MessageSerializer.Write_Vector3(w, m_modelRotation);
            MessageSerializer.Write_Vector3(w, m_modelScale);
            MessageSerializer.Write_Int16(w, (short)m_type);
            MessageSerializer.Write_Single(w, m_radius);
            MessageSerializer.Write_Vector2(w, m_size);
            MessageSerializer.Write_String(w, m_openMessageId);
            MessageSerializer.Write_String(w, m_openArgFormat);
            MessageSerializer.WriteList_String(w,m_openArgs);
            MessageSerializer.Write_Single(w, m_openDelayTime);
            MessageSerializer.Write_String(w, m_closeMessageId);
            MessageSerializer.Write_String(w, m_closeArgFormat);
            MessageSerializer.WriteList_String(w, m_closeArgs);
            MessageSerializer.Write_Single(w, m_closeDelayTime);
        }

        /// <summary>
        /// Reads back in SaveData's order. Parsed message ids and the blocker are not rebuilt here;
        /// InitParams and BlockerInitCheck do that during OnInitilaize.
        /// </summary>
        public override void LoadData(BinaryReader r)
        {
            base.LoadData(r);
            m_modeType = (ModelType)MessageSerializer.Read_Int16(r);
            m_modelResourcePath = MessageSerializer.Read_String(r);
            m_modelOffset = MessageSerializer.Read_Vector3(r);
            m_modelRotation = MessageSerializer.Read_Vector3(r);
            m_modelScale = MessageSerializer.Read_Vector3(r);
            m_type = (PelroTo.DyBlockType)MessageSerializer.Read_Int16(r);
            m_radius = MessageSerializer.Read_Single(r);
            m_size = MessageSerializer.Read_Vector2(r);
            m_openMessageId = MessageSerializer.Read_String(r);
            m_openArgFormat = MessageSerializer.Read_String(r);
            m_openArgs = MessageSerializer.ReadList_String(r);
            m_openDelayTime = MessageSerializer.Read_Single(r);
            m_closeMessageId = MessageSerializer.Read_String(r);
            m_closeArgFormat = MessageSerializer.Read_String(r);
            m_closeArgs = MessageSerializer.ReadList_String(r);
            m_closeDelayTime = MessageSerializer.Read_Single(r);
        }
    }

}
