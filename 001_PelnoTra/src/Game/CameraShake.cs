using System.Collections.Generic;
using UniLuax;

namespace Database
{
/// <summary>
/// Row of the CameraShake dataset: how a skill or transform shakes the camera (wave curve id, time,
/// shake type and power). Rows are read from the Lua table on first request and cached by id.
/// </summary>
public class CameraShake
{
    private const string DBName = "CameraShake";

    private int m_id = default(int);
    public int id { get { return m_id; } }
    private int m_use_wave = default(int);
    public int use_wave { get { return m_use_wave; } }
    private float m_shake_time = default(float);
    public float shake_time { get { return m_shake_time; } }
    private int m_shake_type = default(int);
    public int shake_type { get { return m_shake_type; } }
    private float m_shake_power = default(float);
    public float shake_power { get { return m_shake_power; } }

    private static Common.Collections.Generic.Lit.Dictionary<int, CameraShake> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, CameraShake>();

    public static CameraShake Get(int id)
    {
        if (0 == id) return null;
        CameraShake data = null;
        if (m_idCache.TryGetValue(id, out data))
            return data;

        var db = LuaDatabase.sharedInstance;
        var index = db.PushDatasetValue(DBName, id);
        var _L = db.GetLuaState();
        if (!_L.IsTable(index))
        {
            _L.Remove(index);
            return null;
        }
        using (var q = db.CreateQuery(index))
        {
            if (q.IsTable())
            {
                data = new CameraShake();
                data.m_id = id;
                data.m_use_wave = q.RawGetInt("use_wave");
                data.m_shake_time = q.RawGetFloat("shake_time");
                data.m_shake_type = q.RawGetInt("shake_type");
                data.m_shake_power = q.RawGetFloat("shake_power");
                m_idCache.Add(id, data);
            }
        }
        return data;
    }
}
}
