/*
 * Plain data for one scene (its id, scene root object and name, path grid data and map body);
 * SceneParamsDict maps int keys to these entries.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelroTo
{
    public class SceneParams
    {
        /// <summary>
        /// -1 until an id is assigned.
        /// </summary>
        public int m_id = -1;
        public GameObject m_sceneObjects = null;
        public string m_sceneObjectName = null;
        public PathGridData m_pathGirdData = null;
        public MapElement.MapInfoData.MapBody m_mapBody = null;
    }

    public class SceneParamsDict : Dictionary<int, SceneParams>
    {
    }
}
