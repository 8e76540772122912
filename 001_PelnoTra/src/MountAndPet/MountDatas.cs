using System.Collections.Generic;
using Network.Messages;

/// <summary>
/// The local player's mount as the server reports it: level, state and shape, and the shapes
/// owned. Changes are announced on the Mount signals. Released when the player logs out.
/// </summary>
public class MountDatas
{
    // Default for how far the player must travel before auto-travel mounts up.
    private const float DefaultMinDistanceForMountUp = 20f;

    private static MountDatas s_datas = null;

    private MountInfo m_info = new MountInfo();
    private List<ushort> m_shapes = new List<ushort>();

    public static MountDatas datas
    {
        get
        {
            if (s_datas == null)
            {
                s_datas = new MountDatas();
            }
            return s_datas;
        }
    }

    public static void release()
    {
        s_datas = null;
    }

    public MountInfo info { get { return m_info; } }

    public List<ushort> shapes { get { return m_shapes; } }

    // The mount table row for a mount level.
    public Database.Mount config(int level)
    {
        return Database.Mount.Get(level);
    }

    /// <summary>
    /// The global setting "mount_distance", or 20 when it is not set.
    /// </summary>
    public float GetMinDistanceForMountUp()
    {
        Database.GlobalSetup setup = Database.GlobalSetup.Get("mount_distance");
        if (setup != null && setup.setpara != null && setup.setpara.GetArrayCount() > 0)
        {
            return setup.setpara.Get<float>(0);
        }
        return DefaultMinDistanceForMountUp;
    }

    public void OnRecvMessage(GS2U_LookMountInfo msg)
    {
        if (msg.m_mountInfo != null)
        {
            m_info = msg.m_mountInfo;
            Game.Sig.Mount.emit_InfoChanged();
        }
    }

    public void OnRecvMessage(GS2U_MountShapeList msg)
    {
        m_shapes = msg.m_shape_list != null ? new List<ushort>(msg.m_shape_list) : new List<ushort>();
        Game.Sig.Mount.emit_InfoChanged();
    }

    public void OnRecvMessage(GS2U_NewMountShape msg)
    {
        if (!m_shapes.Contains(msg.m_new_shape_id))
        {
            m_shapes.Add(msg.m_new_shape_id);
        }
        Game.Sig.Mount.emit_GetNewModel(msg.m_new_shape_id);
    }

    public void OnRecvMessage(MountShapeShift msg)
    {
        m_info.m_shape_id = msg.m_new_shape_id;
        Game.Sig.Mount.emit_ModelChanged(msg.m_new_shape_id);
    }
}
