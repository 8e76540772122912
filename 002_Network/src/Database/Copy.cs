using System.Collections.Generic;

namespace Database
{
    /// <summary>
    /// What the client knows of each copy (instance) map: the highest score the server reported
    /// and when it arrived. A map has a record once the server sent its score, or when the map
    /// setting marks it as a copy.
    /// </summary>
    public class Copy
    {
        public class CopyData
        {
            public int m_mapId;
            public int m_highestScore;
            public float m_scoreTime;
        }

        static Dictionary<int, CopyData> m_copies = new Dictionary<int, CopyData>();

        /// <summary>
        /// The record of mapId; null when the map is not a copy.
        /// </summary>
        public static CopyData GetCopy(int mapId)
        {
            CopyData data;
            if (m_copies.TryGetValue(mapId, out data))
                return data;
            Mapsetting map = Mapsetting.Get(mapId);
            if (map == null || map.GetMapType() != TMapType.Copy)
                return null;
            data = new CopyData();
            data.m_mapId = mapId;
            m_copies.Add(mapId, data);
            return data;
        }

        public static void SetCopyHightScore(int mapId, int score, float time)
        {
            CopyData data;
            if (!m_copies.TryGetValue(mapId, out data))
            {
                data = new CopyData();
                data.m_mapId = mapId;
                m_copies.Add(mapId, data);
            }
            data.m_highestScore = score;
            data.m_scoreTime = time;
        }

        /// <summary>
        /// Forgets every score (on logout); the records stay.
        /// </summary>
        public static void ResetScore()
        {
            foreach (CopyData data in m_copies.Values)
            {
                data.m_highestScore = 0;
                data.m_scoreTime = 0f;
            }
        }

        /// <summary>
        /// Drops every record (when the data tables are reloaded).
        /// </summary>
        public static void ClearData()
        {
            m_copies.Clear();
        }
    }
}
