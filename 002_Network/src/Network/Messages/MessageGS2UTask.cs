/*
 * Describes the task-related messages. Client requests write task ids, and some also write a ulong
 * m_code. Server replies read result codes, task ids and task progress. acceptedBaseTask nests a
 * list of acceptedAimTask records, and the list messages nest acceptedBaseTask or
 * SubmittedTaskInfo records, all moved through MessageSerializer helpers. Each method returns the
 * stream position delta. The field order differs between messages that share field names, so each
 * Deserialize must be kept matched to its own sender rather than copied from a neighbour.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Network.Messages
{
    public class U2GS_RequestAcceptTask : BaseMessage
    {
        /// <summary>
        /// Fields are declared before ID here, but only the call order in Serialize sets the
        /// layout: task id, then m_code.
        /// </summary>
        public int m_taskID;
        public ulong m_code;
        public const MessageType ID = MessageType.MSG_U2GS_RequestAcceptTask;
        public U2GS_RequestAcceptTask() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestAcceptTask;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            MessageSerializer.Write_Int32(writer, m_taskID);
            // m_code follows the task id, the same layout that U2GS_SumbitTask uses.
            MessageSerializer.Write_UInt64(writer, m_code);
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }

    public class U2GS_RequestAcceptLoopTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestAcceptLoopTask;
        public U2GS_RequestAcceptLoopTask() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestAcceptLoopTask;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // Carries no fields, so the count is 0.
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }

    public class U2GS_RequestGetLoopTaskReward : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_RequestGetLoopTaskReward;
        public U2GS_RequestGetLoopTaskReward() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_RequestGetLoopTaskReward;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // Also empty, so it writes nothing and returns 0.
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }

    public class GS2U_GetLoopTaskRewardResult : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_GetLoopTaskRewardResult;
        public int m_result;
        public GS2U_GetLoopTaskRewardResult() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_GetLoopTaskRewardResult newVar = new GS2U_GetLoopTaskRewardResult();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_GetLoopTaskRewardResult;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // m_result is stored as a signed int, and this message does not interpret it.
            m_result = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// 接受中的任务条件
    /// </summary>
    public class acceptedAimTask : SerializeAble
    {
        /// <summary>
        /// Three ints per aim: type, index and current count. Serialize and Deserialize use this
        /// order, so a record written by one reads back through the other.
        /// </summary>
        public int m_aimType;
        public int m_aimIndex;
        public int m_aimCurCount;
        public acceptedAimTask()
        {

        }

        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            MessageSerializer.Write_Int32(writer, m_aimType);
            MessageSerializer.Write_Int32(writer, m_aimIndex);
            MessageSerializer.Write_Int32(writer, m_aimCurCount);
            return (int)(writer.BaseStream.Position - originalPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            m_aimType = MessageSerializer.Read_Int32(reader);
            m_aimIndex = MessageSerializer.Read_Int32(reader);
            m_aimCurCount = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }
    public class acceptedBaseTask : SerializeAble
    {
        /// <summary>
        /// m_taskProcess holds the acceptedAimTask records for the task id.
        /// </summary>
        public int m_taskID;
        public List<acceptedAimTask> m_taskProcess;
        public acceptedBaseTask()
        {

        }

        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            MessageSerializer.Write_Int32(writer, m_taskID);
            // The list follows the task id. The returned count includes every nested record, e.g.
            // positions 0 to 40 give 40.
            MessageSerializer.WriteList_acceptedAimTask(writer, m_taskProcess);
            return (int)(writer.BaseStream.Position - originalPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            m_taskID = MessageSerializer.Read_Int32(reader);
            // m_taskProcess is replaced by the list ReadList_acceptedAimTask returns, not appended
            // to.
            m_taskProcess = MessageSerializer.ReadList_acceptedAimTask(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// 增加新接受的任务到任务列表
    /// </summary>
    public class GS2U_AddNewAcceptTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddNewAcceptTask;
        public int m_taskID;
        public int m_result;
        public GS2U_AddNewAcceptTask() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AddNewAcceptTask newVar = new GS2U_AddNewAcceptTask();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddNewAcceptTask;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // Task id is read before the result. GS2U_AddNewCompleteTask reads the same two fields
            // in the opposite order.
            m_taskID = MessageSerializer.Read_Int32(reader);
            m_result = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// 更新服务器已经接受的任务
    /// </summary>
    public class GS2U_UpdateAcceptTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_UpdateAcceptTask;
        public int m_result;
        public acceptedBaseTask m_acceptTaskInfo;
        public GS2U_UpdateAcceptTask() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_UpdateAcceptTask newVar = new GS2U_UpdateAcceptTask();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_UpdateAcceptTask;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // The result comes first, then a full acceptedBaseTask including its progress list.
            m_result = MessageSerializer.Read_Int32(reader);
            // Everything after the result is consumed by Read_acceptedBaseTask, so the count grows
            // with the number of aims.
            m_acceptTaskInfo = MessageSerializer.Read_acceptedBaseTask(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// 请求提交任务
    /// </summary>
    public class U2GS_SumbitTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_SumbitTask;
        public int m_taskID;
        public ulong m_code;
        public U2GS_SumbitTask() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_SumbitTask;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // Same task id and m_code layout as U2GS_RequestAcceptTask.
            MessageSerializer.Write_Int32(writer, m_taskID);
            MessageSerializer.Write_UInt64(writer, m_code);
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// 增加已经提交的任务
    /// </summary>
    public class GS2U_AddNewCompleteTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AddNewCompleteTask;
        public int m_result;
        public int m_taskID;
        public GS2U_AddNewCompleteTask() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AddNewCompleteTask newVar = new GS2U_AddNewCompleteTask();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AddNewCompleteTask;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // The result is read before the task id, the reverse of GS2U_AddNewAcceptTask and
            // GS2U_DeleteAcceptTask. Copying either of their bodies here would swap the two
            // values.
            m_result = MessageSerializer.Read_Int32(reader);
            m_taskID = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }


    /// <summary>
    /// 请求放弃已接任务
    /// </summary>
    public class U2GS_DropTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_DropTask;
        public int m_taskID;
        public U2GS_DropTask() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_DropTask;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // Only the task id is sent, with no m_code, unlike the accept and submit requests.
            MessageSerializer.Write_Int32(writer, m_taskID);
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// 删除已经接受的任务
    /// </summary>
    public class GS2U_DeleteAcceptTask : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_DeleteAcceptTask;
        public int m_taskID;
        public int m_result;
        public GS2U_DeleteAcceptTask() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_DeleteAcceptTask newVar = new GS2U_DeleteAcceptTask();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_DeleteAcceptTask;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // Task id, then result, the same order as GS2U_AddNewAcceptTask.
            m_taskID = MessageSerializer.Read_Int32(reader);
            m_result = MessageSerializer.Read_Int32(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// 已经提交的任务
    /// </summary>
    public class SubmittedTaskInfo : SerializeAble
    {
        /// <summary>
        /// m_slot is a ushort (0 to 65535) and m_value is a ulong. Both methods handle them in that
        /// order.
        /// </summary>
        public ushort m_slot;
        public ulong m_value;
        public SubmittedTaskInfo()
        {

        }

        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            MessageSerializer.Write_UInt16(writer, m_slot);
            MessageSerializer.Write_UInt64(writer, m_value);
            return (int)(writer.BaseStream.Position - originalPos);
        }

        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            m_slot = MessageSerializer.Read_UInt16(reader);
            m_value = MessageSerializer.Read_UInt64(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// 已经提交的任务列表
    /// </summary>
    public class GS2U_CompleteTaskList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_CompleteTaskList;
        public List<SubmittedTaskInfo> m_list;
        public GS2U_CompleteTaskList() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_CompleteTaskList newVar = new GS2U_CompleteTaskList();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_CompleteTaskList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // m_list is replaced by the list of SubmittedTaskInfo records that
            // ReadList_SubmittedTaskInfo returns.
            m_list = MessageSerializer.ReadList_SubmittedTaskInfo(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    /// <summary>
    /// 已经接受的任务列表
    /// </summary>
    public class GS2U_AcceptTaskList : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_GS2U_AcceptTaskList;
        public List<acceptedBaseTask> m_list;
        public GS2U_AcceptTaskList() { }
        public static BaseMessage Create(BinaryReader s)
        {
            GS2U_AcceptTaskList newVar = new GS2U_AcceptTaskList();
            newVar.Deserialize(s);
            return newVar;
        }
        public override MessageType GetId()
        {
            return MessageType.MSG_GS2U_AcceptTaskList;
        }
        public override int Deserialize(BinaryReader reader)
        {
            long originalPos = reader.BaseStream.Position;
            // Each element is an acceptedBaseTask with its own nested aim list, so the consumed
            // byte count grows with both the number of tasks and the number of aims in each.
            m_list = MessageSerializer.ReadList_acceptedBaseTask(reader);
            return (int)(reader.BaseStream.Position - originalPos);
        }
    }

    public class U2GS_TalkToNpc : BaseMessage
    {
        public const MessageType ID = MessageType.MSG_U2GS_TalkToNpc;
        public ulong m_code;
        public U2GS_TalkToNpc() { }
        public override MessageType GetId()
        {
            return MessageType.MSG_U2GS_TalkToNpc;
        }
        public override int Serialize(BinaryWriter writer)
        {
            long originalPos = writer.BaseStream.Position;
            // m_code is the whole payload.
            MessageSerializer.Write_UInt64(writer, m_code);
            return (int)(writer.BaseStream.Position - originalPos);
        }
    }
}
