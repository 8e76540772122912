/*
 * Turns a box or sphere trigger collider into scene messages: when the local player's body enters
 * or leaves the volume, a parsed "in" or "out" message is posted through the scene's messenger
 * after its delay. Start puts the object on the Trigger layer, makes sure a trigger collider of
 * the chosen shape exists, and parses the id strings and argument lists into the ids and
 * parameters that DoTriggerIn and DoTriggerOut send. Update also runs in the editor and swaps the
 * collider whenever m_volumeType changes. Serialize/Deserialize and SaveData/LoadData are two
 * separate stored formats, and each reader must follow its writer's field order.
 */
namespace MapElement
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using PelroTo;
    using Network.Messages;
    using UnityEngine;
    using Common;

    [AddComponentMenu("GameMapEditer/MapObject/Trigger")]
    [ExecuteInEditMode]
    public class Trigger : SceneObject
    {
        /// <summary>
        /// Wraps the collider currently in use; null means there is no volume, which Update treats
        /// as a reason to rebuild one and OnDrawGizmos as nothing to draw.
        /// </summary>
        private TriggerVolume m_triggerVolume;
        /// <summary>
        /// Chosen shape; InitCollider turns None into Box and any value other than Box into Sphere,
        /// so after Start only those two remain.
        /// </summary>
        public TriggerVolume.VolumeType m_volumeType = TriggerVolume.VolumeType.Box;
        /// <summary>
        /// Raw message id text, turned into m_inMsgId by InitParams; empty leaves m_inMsgId at its
        /// field default.
        /// </summary>
        [TriggerMessageIdAttribute(true)]
        public string m_inMessageId = string.Empty;
        [TriggerMessageFormatAttribute(true)]
        public string m_inArgFormat = string.Empty;
        /// <summary>
        /// Argument strings, joined with commas before parsing, e.g. ["3", "hello"] becomes
        /// "3,hello".
        /// </summary>
        public List<string> m_inArgs;
        /// <summary>
        /// Delay handed to PostMessage for the enter message.
        /// </summary>
        public float m_inDelayTime;
        [TriggerMessageIdAttribute(false)]
        public string m_outMessageId = string.Empty;
        [TriggerMessageFormatAttribute(false)]
        public string m_outArgFormat = string.Empty;
        public List<string> m_outArgs;
        public float m_outDelayTime;
        /// <summary>
        /// Upper limit on handled enter/exit pairs; zero or a negative value means no limit.
        /// </summary>
        public int m_totalTriggerCount;
        /// <summary>
        /// Counts handled exits only, because only DoTriggerOut increments it; enter and exit both
        /// stop once it reaches m_totalTriggerCount.
        /// </summary>
        protected int m_currentTriggerCount;
        /// <summary>
        /// Parsed id; UnDefine (set on a parse error) makes DoTriggerIn send nothing.
        /// </summary>
        protected PelroTo.MessageId m_inMsgId;
        protected Message.Params m_inMsgParams = new Message.Params();
        protected PelroTo.MessageId m_outMsgId;
        protected Message.Params m_outMsgParams = new Message.Params();
        /// <summary>
        /// Starts at -1 so it never matches Time.frameCount and the first entry is never filtered
        /// out.
        /// </summary>
        protected int m_lastTriggerInFrame = -1;
        protected int m_lastTriggerOutFrame = -1;

        private void Start()
        {
            base.gameObject.layer = LayerUtils.Trigger;
            this.InitCollider();
            this.InitParams();
        }

        /// <summary>
        /// Reuses the first existing collider of the chosen shape with isTrigger set, so running
        /// Start again does not stack extra colliders; a non-trigger collider of that shape is
        /// ignored and a new trigger collider is added beside it.
        /// </summary>
        private void InitCollider()
        {
            if (m_volumeType == TriggerVolume.VolumeType.None)
            {
                m_volumeType = TriggerVolume.VolumeType.Box;
            }
            if (m_volumeType != TriggerVolume.VolumeType.Box)
            {
                m_volumeType = TriggerVolume.VolumeType.Sphere;
                SphereCollider[] sphereColliders = base.GetComponents<SphereCollider>();
                SphereCollider sphereCollider = Array.Find<SphereCollider>(sphereColliders, (SphereCollider c) => c.isTrigger == true);
                if (sphereCollider == null)
                {
                    sphereCollider = base.gameObject.AddComponent<SphereCollider>();
                    sphereCollider.isTrigger = true;
                }
                m_triggerVolume = new TriggerSphere(sphereCollider);
            }
            else
            {
                m_volumeType = TriggerVolume.VolumeType.Box;
                BoxCollider[] boxColliders = base.GetComponents<BoxCollider>();
                BoxCollider boxCollider = Array.Find<BoxCollider>(boxColliders, (BoxCollider c) => c.isTrigger == true);
                if (boxCollider == null)
                {
                    boxCollider = base.gameObject.AddComponent<BoxCollider>();
                    boxCollider.isTrigger = true;
                }
                m_triggerVolume = new TriggerBox(boxCollider);
            }
        }

        /// <summary>
        /// The in and out halves are parsed independently, so a bad out message does not stop the
        /// in message from working.
        /// </summary>
        private void InitParams()
        {
            if (!string.IsNullOrEmpty(m_inMessageId))
            {
                try
                {
                    string inArg = string.Empty;
                    if (m_inArgs != null && m_inArgs.Count > 0)
                    {
                        // The first argument is appended before the loop so commas only go between
                        // items: three args a, b, c produce "a,b,c", and one arg produces no
                        // comma.
                        var sb = StringUtils.newStringBuilder;
                        sb.Append(m_inArgs[0]);
                        for (int i = 1; i < m_inArgs.Count; ++i)
                        {
                            sb.Append(',');
                            sb.Append(m_inArgs[i]);
                        }
                        inArg = sb.ToString();
                    }
                    // The parameters are parsed once here into m_inMsgParams and reused for every
                    // later send.
                    m_inMsgId = Message.Parse(ref m_inMsgParams, m_inMessageId, inArg);
                }
                catch (Exception ex)
                {
                    // A parse failure is logged rather than thrown, so Start still finishes;
                    // UnDefine then turns DoTriggerIn into a no-op.
                    Debug.LogException(ex);
                    m_inMsgId = PelroTo.MessageId.UnDefine;
                }
            }
            if (!string.IsNullOrEmpty(m_outMessageId))
            {
                try
                {
                    string outArg = string.Empty;
                    if (m_outArgs != null && m_outArgs.Count > 0)
                    {
                        var sb = StringUtils.newStringBuilder;
                        sb.Append(m_outArgs[0]);
                        for (int i = 1; i < m_outArgs.Count; ++i)
                        {
                            sb.Append(',');
                            sb.Append(m_outArgs[i]);
                        }
                        outArg = sb.ToString();
                    }
                    m_outMsgId = Message.Parse(ref m_outMsgParams, m_outMessageId, outArg);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    m_outMsgId = PelroTo.MessageId.UnDefine;
                }
            }
        }

        /// <summary>
        /// Outside play mode, makes sure an ObjectSerializer is attached so the editor can store
        /// this object.
        /// </summary>
        private void OnEnable()
        {
            if (!Application.isPlaying)
            {
                ObjectSerializer serializer = base.gameObject.GetComponent<ObjectSerializer>();
                if (serializer == null)
                {
                    serializer = base.gameObject.AddComponent<ObjectSerializer>();
                }
            }
        }

        /// <summary>
        /// Destroys the collider immediately instead of at the end of the frame, because Update
        /// runs in edit mode, where deferred destruction is not available.
        /// </summary>
        private void DeleteTriggerCollider()
        {
            if (m_triggerVolume != null)
            {
                DestroyImmediate(m_triggerVolume.GetCollider());
                m_triggerVolume = null;
            }
        }

        /// <summary>
        /// Runs in the editor and in play, rebuilding the volume when it is missing or its recorded
        /// shape differs from m_volumeType, so changing the shape in the inspector replaces the
        /// collider.
        /// </summary>
        private void Update()
        {
            if (m_triggerVolume == null || m_triggerVolume.m_volumeType != m_volumeType)
            {
                switch (m_volumeType)
                {
                    case TriggerVolume.VolumeType.Box:
                        {
                            BoxCollider[] boxColliders = base.GetComponents<BoxCollider>();
                            BoxCollider boxCollider = Array.Find<BoxCollider>(boxColliders, (BoxCollider c) => c.isTrigger == true);
                            if (boxCollider == null)
                            {
                                boxCollider = base.gameObject.AddComponent<BoxCollider>();
                                boxCollider.isTrigger = true;
                            }
                            // The new collider is found or added before the old volume is deleted;
                            // the old one has the other shape, so the collider just found is not
                            // the one destroyed.
                            this.DeleteTriggerCollider();
                            m_triggerVolume = new TriggerBox(boxCollider);
                            break;
                        }

                    case TriggerVolume.VolumeType.Sphere:
                        {
                            SphereCollider[] sphereColliders = base.GetComponents<SphereCollider>();
                            SphereCollider sphereCollider = Array.Find<SphereCollider>(sphereColliders, (SphereCollider c) => c.isTrigger == true);
                            if (sphereCollider == null)
                            {
                                sphereCollider = base.gameObject.AddComponent<SphereCollider>();
                                sphereCollider.isTrigger = true;
                            }
                            this.DeleteTriggerCollider();
                            m_triggerVolume = new TriggerSphere(sphereCollider);
                            break;
                        }

                    // None or any unknown value removes the collider and leaves no volume, so
                    // OnDrawGizmos draws nothing.
                    default:
                        this.DeleteTriggerCollider();
                        break;
                }
            }
        }

        private void OnDrawGizmos()
        {
            if (!m_debugDraw)
            {
                return;
            }
            if (m_triggerVolume != null)
            {
                m_triggerVolume.DrawGizmos(base.transform);
            }
        }

        private void OnTriggerEnter(Collider collider)
        {
            // Enter can fire once per overlapping collider in the same frame; only the first
            // local player entry in a frame is handled.
            if (m_lastTriggerInFrame == Time.frameCount)
            {
                return;
            }
            // Example with m_totalTriggerCount = 2: enter, exit, enter, exit are handled; after
            // the second exit the count is 2 and later entries and exits are ignored.
            if (m_totalTriggerCount <= 0 || m_currentTriggerCount < m_totalTriggerCount)
            {
                // Compares the collider with the local player's body, so other entities and
                // colliders never fire the trigger.
                if (m_scene != null && m_scene.GetLocalPlayer() != null && m_scene.entities.localPlayer.body == collider)
                {
                    m_lastTriggerInFrame = Time.frameCount;
                    DoTriggerIn();
                }
            }
        }

        private void OnTriggerExit(Collider collider)
        {
            if (m_lastTriggerOutFrame == Time.frameCount)
            {
                return;
            }
            // Like enter, only the local player's body leaving posts the out message and raises
            // the count.
            if (m_totalTriggerCount <= 0 || m_currentTriggerCount < m_totalTriggerCount)
            {
                if (m_scene != null && m_scene.GetLocalPlayer() != null && m_scene.entities.localPlayer.body == collider)
                {
                    m_lastTriggerOutFrame = Time.frameCount;
                    DoTriggerOut();
                }
            }
        }

        /// <summary>
        /// Posts the enter message with its delay, addressed to id 0 and carrying this object's id
        /// as sender; a negative m_id is sent as 0, e.g. -3 becomes 0. Nothing is posted when the
        /// scene has no messenger or PostMessage returns null.
        /// </summary>
        public virtual void DoTriggerIn()
        {
            if (m_inMsgId != PelroTo.MessageId.UnDefine)
            {
                Messenger msger = m_scene.msger;
                if (msger != null)
                {
                    Message msg = msger.PostMessage(m_inMsgId, m_inDelayTime);
                    if (msg != null)
                    {
                        msg.toId = 0UL;
                        msg.fromId = (uint)(m_id <= 0 ? 0 : m_id);
                        Message.SendParams(msg, m_inMsgParams);
                    }
                }
            }
        }

        /// <summary>
        /// The counter goes up before the message check, so an exit counts toward the limit even
        /// when no out message is configured or none is posted. An override that skips this
        /// increment would never reach m_totalTriggerCount.
        /// </summary>
        public virtual void DoTriggerOut()
        {
            ++m_currentTriggerCount;
            if (m_outMsgId != PelroTo.MessageId.UnDefine)
            {
                Messenger msger = m_scene.msger;
                if (msger != null)
                {
                    Message msg = msger.PostMessage(m_outMsgId, m_outDelayTime);
                    if (msg != null)
                    {
                        msg.toId = 0UL;
                        msg.fromId = (uint)(m_id <= 0 ? 0 : m_id);
                        Message.SendParams(msg, m_outMsgParams);
                    }
                }
            }
        }

        /// <summary>
        /// True only when the shape is Box or Sphere, a volume of that same shape exists, and its
        /// collider really is a collider of that shape. None returns false whether or not a volume
        /// exists.
        /// </summary>
        private bool CheckCollider()
        {
            switch (m_volumeType)
            {
                case TriggerVolume.VolumeType.None:
                    if (m_triggerVolume != null)
                    {
                        return false;
                    }
                    break;
                case TriggerVolume.VolumeType.Box:
                    if (m_triggerVolume == null || m_triggerVolume.volumeType != m_volumeType)
                    {
                        return false;
                    }
                    var boxCollider = m_triggerVolume.GetCollider() as BoxCollider;
                    return boxCollider != null;
                case TriggerVolume.VolumeType.Sphere:
                    if (m_triggerVolume == null || m_triggerVolume.volumeType != m_volumeType)
                    {
                        return false;
                    }
                    var sphereCollider = m_triggerVolume.GetCollider() as SphereCollider;
                    return sphereCollider != null;
            }
            return false;
        }

        public override void Serialize(BinaryWriter w)
        {
            // Start runs first so the layer, collider and parsed parameters exist even if the
            // component never started, e.g. when serialized from the editor; this also turns a
            // None shape into Box.
            Start();
            base.Serialize(w);
            if (!CheckCollider())
            {
                // A volume that does not match its shape is written as None, so the shape-specific
                // geometry block at the end is skipped and Deserialize reads none.
                m_volumeType = TriggerVolume.VolumeType.None;
            }
            MessageSerializer.Write_Int32(w, (int)m_volumeType);
            // Each id and format string takes a fixed 32-size slot; Deserialize reads them back
            // with the same size in the same order.
            MessageSerializer.Write_StringFixSize(w, m_inMessageId, 32);
            MessageSerializer.Write_StringFixSize(w, m_inArgFormat, 32);
            MessageSerializer.Write_StringFixSize(w, m_outMessageId, 32);
            MessageSerializer.Write_StringFixSize(w, m_outArgFormat, 32);
            MessageSerializer.Write_Single(w, m_inDelayTime);
            MessageSerializer.Write_Single(w, m_outDelayTime);
            MessageSerializer.Write_Int32(w, m_totalTriggerCount);
            MessageSerializer.WriteList_String(w, m_inArgs);
            MessageSerializer.WriteList_String(w, m_outArgs);
            // The geometry written after the shared fields depends on the shape: a box writes
            // center then size, a sphere writes center then radius.
            switch (m_volumeType)
            {
                case TriggerVolume.VolumeType.Box:
                    if (m_triggerVolume != null)
                    {
                        var boxCollider = m_triggerVolume.GetCollider() as BoxCollider;
                        MessageSerializer.Write_Vector3(w, boxCollider.center);
                        MessageSerializer.Write_Vector3(w, boxCollider.size);
                    }
                    break;
                case TriggerVolume.VolumeType.Sphere:
                    if (m_triggerVolume != null)
                    {
                        var sphereCollider = m_triggerVolume.GetCollider() as SphereCollider;
                        MessageSerializer.Write_Vector3(w, sphereCollider.center);
                        MessageSerializer.Write_Single(w, sphereCollider.radius);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads fields in exactly Serialize's order; the shape read first decides whether box
        /// geometry, sphere geometry or nothing follows.
        /// </summary>
        public override void Deserialize(BinaryReader r)
        {
            base.Deserialize(r);
            m_volumeType = (TriggerVolume.VolumeType)MessageSerializer.Read_Int32(r);
            m_inMessageId = MessageSerializer.Read_StringFixSize(r, 32);
            m_inArgFormat = MessageSerializer.Read_StringFixSize(r, 32);
            m_outMessageId = MessageSerializer.Read_StringFixSize(r, 32);
            m_outArgFormat = MessageSerializer.Read_StringFixSize(r, 32);
            m_inDelayTime = MessageSerializer.Read_Single(r);
            m_outDelayTime = MessageSerializer.Read_Single(r);
            m_totalTriggerCount = MessageSerializer.Read_Int32(r);
            m_inArgs = MessageSerializer.ReadList_String(r);
            m_outArgs = MessageSerializer.ReadList_String(r);
            switch (m_volumeType)
            {
                case TriggerVolume.VolumeType.Box:
                    // Adds a new trigger collider instead of looking for an existing one, then
                    // applies the stored center and size to it.
                    var boxCollider = base.gameObject.AddComponent<BoxCollider>();
                    boxCollider.isTrigger = true;
                    this.m_triggerVolume = new TriggerBox(boxCollider);
                    boxCollider.center = MessageSerializer.Read_Vector3(r);
                    boxCollider.size = MessageSerializer.Read_Vector3(r);
                    break;
                case TriggerVolume.VolumeType.Sphere:
                    var sphereCollider = base.gameObject.AddComponent<SphereCollider>();
                    sphereCollider.isTrigger = true;
                    this.m_triggerVolume = new TriggerSphere(sphereCollider);
                    sphereCollider.center = MessageSerializer.Read_Vector3(r);
                    sphereCollider.radius = MessageSerializer.Read_Single(r);
                    break;
            }
        }

        /// <summary>
        /// A second layout that stores the shape as Int16, uses variable-length strings, groups
        /// each message's id, format, args and delay together, and stores no collider geometry;
        /// LoadData must read it in this order.
        /// </summary>
        public override void SaveData(BinaryWriter w)
        {
            base.SaveData(w);
            MessageSerializer.Write_Int16(w, (short)m_volumeType);
            MessageSerializer.Write_String(w, m_inMessageId);
            MessageSerializer.Write_String(w, m_inArgFormat);
            MessageSerializer.WriteList_String(w, m_inArgs);
            MessageSerializer.Write_Single(w, m_inDelayTime);
            MessageSerializer.Write_String(w, m_outMessageId);
            MessageSerializer.Write_String(w, m_outArgFormat);
            MessageSerializer.WriteList_String(w, m_outArgs);
            MessageSerializer.Write_Single(w, m_outDelayTime);
            MessageSerializer.Write_Int32(w, m_totalTriggerCount);
        }

        public override void LoadData(BinaryReader r)
        {
            base.LoadData(r);
            // The shape is read from 16 bits here, matching SaveData's Int16, not Deserialize's
            // Int32.
            m_volumeType = (TriggerVolume.VolumeType)MessageSerializer.Read_Int16(r);
            m_inMessageId = MessageSerializer.Read_String(r);
            m_inArgFormat = MessageSerializer.Read_String(r);
            m_inArgs = MessageSerializer.ReadList_String(r);
            m_inDelayTime = MessageSerializer.Read_Single(r);
            m_outMessageId = MessageSerializer.Read_String(r);
            m_outArgFormat = MessageSerializer.Read_String(r);
            m_outArgs = MessageSerializer.ReadList_String(r);
            m_outDelayTime = MessageSerializer.Read_Single(r);
            m_totalTriggerCount = MessageSerializer.Read_Int32(r);
        }
    }
}
