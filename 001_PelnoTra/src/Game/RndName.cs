using System.Collections.Generic;
using Common.Collections.Generic.Lit;
using UniLuax;

namespace Database
{
/// <summary>
/// Row of the RndName dataset (the random names offered when a character is created). Rows are
/// read from the Lua table on first request and kept in a static cache keyed by row id.
/// </summary>
public class RndName
{
    private const string DBName = "RndName";

    private int m_id = default(int);
    public int id { get { return m_id; } }

    private static List<int> m_ids = default(List<int>);
    private static Common.Collections.Generic.Lit.Dictionary<int, RndName> m_idCache = new Common.Collections.Generic.Lit.Dictionary<int, RndName>();

    public static List<int> GetKeys(bool sort = false, System.Comparison<int> pred = null)
    {
        if (m_ids == null)
            m_ids = LuaDatabase.sharedInstance.GetDatasetIKeys(DBName, sort, pred);

        var keys = m_ids;
        if (sort)
        {
            keys = new List<int>(m_ids);
            if (pred == null) keys.Sort();
            else keys.Sort(pred);
        }
        return keys;
    }

    public static RndName Get(int id)
    {
        if (0 == id) return null;
        RndName data = null;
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
            data = new RndName();
            data.m_id = id;
            m_idCache.Add(id, data);
        }
        return data;
    }
}
}
