/*
 * Loads per-map size and camera data from an XML file in the minimap directory into a dictionary
 * keyed by element tag, then copies one entry at a time into public fields for callers. Initialize
 * or InitInfoReader must run before ReadMapData; it clears the dictionary, creates an empty file
 * if none exists, parses it, and falls back to a bare root element. Each child element of the root
 * is one map: the WorldMap entry needs only sizes and may carry a scale, while every other entry
 * needs sizes and a camera position. The JSON helpers read the same kind of data from a JSON file
 * on each call, apart from the dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;

using System.Security;
using System.Globalization;
using System.Collections.Generic;
using SimpleJSON;
using Mono.Xml;

public class WorldMapInfoReader : Singleton<WorldMapInfoReader>
{
    /// <summary>
    /// The WorldMap name is compared with map names to choose which parse rules apply.
    /// </summary>
    public enum MapCategory
    {
        MiniMap,
        WorldMap,
    }

    /// <summary>
    /// One parsed map record; mapScale stays 1 unless a WorldMap entry supplies a scale.
    /// </summary>
    public class MapInfoPassData
    {
        public float size_x;
        public float size_z;
        public float camera_position_x;
        public float camera_position_z;
        public string mapName = string.Empty;
        public float mapScale = 1f;

        public MapInfoPassData(string _mapName, float _size_x, float _size_z, float _camera_position_x, float _camera_position_z, float _mapScale = 1f)
        {
            this.mapName = _mapName;
            size_x = _size_x;
            size_z = _size_z;
            camera_position_x = _camera_position_x;
            camera_position_z = _camera_position_z;
            mapScale = _mapScale;
        }

        public MapInfoPassData()
        {
        }
    }

    /// <summary>
    /// These names serve both as XML attribute names and as JSON keys.
    /// </summary>
    public const string attrSizeXName = "size_x";
    public const string attrSizeZName = "size_z";
    public const string attrCameraXName = "camera_position_x";
    public const string attrCameraZName = "camera_position_z";
    public const string attrWorldMapScaleName = "WorldMapScale";

    /// <summary>
    /// Set by ReadMapData from the last map found; a failed lookup leaves the previous values in
    /// place.
    /// </summary>
    public float size_x;
    public float size_z;
    public float camera_position_x;
    public float camera_position_z;

    /// <summary>
    /// Root element of the parsed XML, replaced whenever InitInfoReader produces a document.
    /// </summary>
    private SecurityElement dom;

    /// <summary>
    /// Keyed by XML element tag; entries that fail to parse are left out rather than stored with
    /// default values.
    /// </summary>
    private Dictionary<string, MapInfoPassData> m_mapInfo_PassData = new Dictionary<string, MapInfoPassData>();
    public Dictionary<string, MapInfoPassData> getMapInfoPassDataDict
    {
        get
        {
            return m_mapInfo_PassData;
        }
    }

    public static readonly string msr_miniMapInWorldMapInfo = "MiniMapInWorldMapInfo.json";
    public static readonly string msr_miniMapInWorldMapInfo_XML = "MiniMapInWorldMapInfo.xml";
    public static readonly string msr_miniMapInWorldMapInfo_XMLRoot = "MiniMapInWorldMapInfo";
    public readonly string attrWorldMapTempDataName = "TempData";

    /// <summary>
    /// Copied from mapScale by ReadMapData, so it is 1 for any map other than WorldMap.
    /// </summary>
    public float worldMap_scale = 1f;

    /// <summary>
    /// Built from GameFilePathDef.MinimapDirPath plus "/" and the JSON file name.
    /// </summary>
    public static string jsonFilePath
    {
        get
        {
            return string.Format("{0}/{1}", GameFilePathDef.MinimapDirPath, WorldMapInfoReader.msr_miniMapInWorldMapInfo);
        }
    }

    public static string xmlFilePath
    {
        get
        {
            return string.Format("{0}/{1}", GameFilePathDef.MinimapDirPath, WorldMapInfoReader.msr_miniMapInWorldMapInfo_XML);
        }
    }

    public SecurityElement getDom
    {
        get
        {
            return dom;
        }
    }

    public override void Initialize()
    {
        if (m_mapInfo_PassData == null)
        {
            m_mapInfo_PassData = new Dictionary<string, MapInfoPassData>();
        }

        InitInfoReader();
    }

    /// <summary>
    /// Clears only the map dictionary; dom and the public fields keep their values.
    /// </summary>
    public override void Uninitialize()
    {
        if (m_mapInfo_PassData != null)
        {
            m_mapInfo_PassData.Clear();
        }
    }

    public static void DestroyMe()
    {
        Singleton<WorldMapInfoReader>.Instance.Uninitialize();
    }

    public WorldMapInfoReader()
    {
        if (m_mapInfo_PassData == null)
            m_mapInfo_PassData = new Dictionary<string, MapInfoPassData>();
    }

    public void InitInfoReader()
    {
        if (m_mapInfo_PassData == null)
             return;

        // Clearing first means a reload drops maps that were removed from the file.
        m_mapInfo_PassData.Clear();

        string mapInfoFilePath = WorldMapInfoReader.xmlFilePath;

        // A missing file is created empty, so a missing file and an empty one follow the same path
        // below; File.Create throws if the directory itself does not exist.
        if (System.IO.File.Exists(mapInfoFilePath) == false)
        {
            using (System.IO.FileStream fs = System.IO.File.Create(mapInfoFilePath))
            {
                if (fs != null)
                {
                    fs.Flush();
                    fs.Close();
                }
            }
        }

        //XML
        {
            {
                {
                    {
                        SecurityParser parser = Mono.Xml.MonoXmlUtils.LoadXml(mapInfoFilePath);
                        if (parser != null)
                        {
                            dom = parser.ToXml();
                        }

                        // With no parsed document and no earlier one, dom becomes a bare
                        // MiniMapInWorldMapInfo root, so the loop below adds no maps.
                        if (dom == null)
                        {
                            dom = new SecurityElement(msr_miniMapInWorldMapInfo_XMLRoot);
                        }
                    }

                    if (dom != null)
                    {
                        System.Collections.ArrayList nodes = dom.Children;
                        if (nodes != null)
                        {
                            for (int i = 0; i < nodes.Count; i++)
                            {
                                // Children that are not elements are skipped; the element tag is
                                // the map name, so <WorldMap size_x="200" size_z="150"
                                // WorldMapScale="2"/> yields a record with sizes 200 and 150,
                                // camera 0 and 0, and scale 2.
                                SecurityElement mapInfoTag = nodes[i] as SecurityElement;

                                if (mapInfoTag != null)
                                {
                                    string mapName = mapInfoTag.Tag;

                                    MapInfoPassData tagMapInfo = ReadDataFromXMLNode(mapName, mapInfoTag);
                                    if (tagMapInfo != null)
                                    {
                                        // The indexer means a repeated tag replaces the earlier
                                        // record, so the last one in the file wins.
                                        m_mapInfo_PassData[mapName] = tagMapInfo;
                                    }
                                }
                            }
                        }
                    }

                }

            }
        }
    }

    /// <summary>
    /// Applies the same rules as the XML reader to a JSON object, but parses numbers through
    /// ParseFloatNodeValue in the current culture; the starting values matter only as inputs, since
    /// a record is built only when every needed key parses.
    /// </summary>
    private MapInfoPassData ReadDataFromJsonNode(string mapName, SimpleJSON.JSONNode tagMap)
    {
        if (tagMap != null)
        {
            float colSizeX = 100f;
            float colSizeZ = 100f;
            float colCameraX = 50f;
            float colCameraZ = 50f;

            if (mapName != MapCategory.WorldMap.ToString())
            {
                bool b_hasSizeX = false;
                bool b_hasSizeZ = false;
                bool b_hasPosX = false;
                bool b_hasPosZ = false;
                bool b_validData = false;

                b_hasSizeX = ParseFloatNodeValue(tagMap, attrSizeXName, ref colSizeX);
                b_hasSizeZ = ParseFloatNodeValue(tagMap, attrSizeZName, ref colSizeZ);
                b_hasPosX = ParseFloatNodeValue(tagMap, attrCameraXName, ref colCameraX);
                b_hasPosZ = ParseFloatNodeValue(tagMap, attrCameraZName, ref colCameraZ);

                // All four keys are required; for example, a missing camera_position_z makes the
                // method return null.
                b_validData = (b_hasSizeX && b_hasSizeZ && b_hasPosX && b_hasPosZ) ? true : false;

                if (b_validData == true)
                {
                    return new MapInfoPassData(mapName, colSizeX, colSizeZ, colCameraX, colCameraZ);
                }
            }
            else
            {
                float worldMapScale = 1f;
               
                bool b_hasSizeX = false;
                bool b_hasSizeZ = false;

                b_hasSizeX = ParseFloatNodeValue(tagMap, attrSizeXName, ref colSizeX);
                b_hasSizeZ = ParseFloatNodeValue(tagMap, attrSizeZName, ref colSizeZ);

                if (b_hasSizeX && b_hasSizeZ)
                {
                    // A failed TryParse sets worldMapScale to 0, so the ternary substitutes 1 when
                    // WorldMapScale is missing or unparsable.
                    return new MapInfoPassData(mapName, colSizeX, colSizeZ, 0f, 0f, (ParseFloatNodeValue(tagMap, WorldMapInfoReader.attrWorldMapScaleName, ref worldMapScale) == false) ? 1f : worldMapScale);
                }
            }

        }

        return null;
    }

    private MapInfoPassData ReadDataFromXMLNode(string mapName, System.Security.SecurityElement tagNode)
    {
        if (tagNode != null)
        {
            float colSizeX = 100f;
            float colSizeZ = 100f;
            float colCameraX = 50f;
            float colCameraZ = 50f;

            if (mapName != MapCategory.WorldMap.ToString())
            {
                // The && chain stops at the first attribute that fails; SecurityElement.Attribute
                // gives null for an absent attribute, and TryParse returns false for null, so one
                // missing attribute drops the whole map.
                if (float.TryParse(tagNode.Attribute(attrSizeXName), NumberStyles.Float, CultureInfo.InvariantCulture, out colSizeX)
                    && float.TryParse(tagNode.Attribute(attrSizeZName), NumberStyles.Float, CultureInfo.InvariantCulture, out colSizeZ)
                    && float.TryParse(tagNode.Attribute(attrCameraXName), NumberStyles.Float, CultureInfo.InvariantCulture, out colCameraX)
                    && float.TryParse(tagNode.Attribute(attrCameraZName), NumberStyles.Float, CultureInfo.InvariantCulture, out colCameraZ)
                   )
                {
                    return new MapInfoPassData(mapName, colSizeX, colSizeZ, colCameraX, colCameraZ);
                }
            }
            else
            {
                float worldMapScale = 1f;
                if (float.TryParse(tagNode.Attribute(attrSizeXName), NumberStyles.Float, CultureInfo.InvariantCulture, out colSizeX)
                    && float.TryParse(tagNode.Attribute(attrSizeZName), NumberStyles.Float, CultureInfo.InvariantCulture, out colSizeZ)
                   )
                {
                    // Uses the invariant number format, so a file written with "1.5" parses
                    // regardless of the current culture.
                    return new MapInfoPassData(mapName, colSizeX, colSizeZ, 0f, 0f, (float.TryParse(tagNode.Attribute(attrWorldMapScaleName), NumberStyles.Float, CultureInfo.InvariantCulture, out worldMapScale) == false) ? 1f : worldMapScale);
                }
            }


        }

        return null;
    }

    /// <summary>
    /// Looks only in the dictionary filled by InitInfoReader and returns false, leaving the public
    /// fields untouched, when mapName has no record.
    /// </summary>
    public bool ReadMapData(string mapName, MapCategory mapCategory)
    {
        bool b_validMapData = false;
        MapInfoPassData mapData = null;

        if (m_mapInfo_PassData != null)
        {
            if (m_mapInfo_PassData.TryGetValue(mapName, out mapData))
            {
                if (mapData != null)
                {
                    b_validMapData = true;

                    size_x = mapData.size_x;
                    size_z = mapData.size_z;
                    camera_position_x = mapData.camera_position_x;
                    camera_position_z = mapData.camera_position_z;
                    worldMap_scale = mapData.mapScale;
                }
            }
        }

        return b_validMapData;
    }

    /// <summary>
    /// Reads node[nodeName].Value with current-culture float parsing, unlike the invariant parsing
    /// in the XML path; a null node returns false with output unchanged, while a failed parse sets
    /// output to 0.
    /// </summary>
    private static bool ParseFloatNodeValue(JSONNode node, string nodeName, ref float output)
    {
        if (node != null)
        {
            JSONNode mapNode = node[nodeName];

            if (mapNode != null)
            {
                if (float.TryParse(mapNode.Value, out output) == true)
                {
                    return true;
                }
            }

        }

        return false;
    }

    /// <summary>
    /// Reads the JSON file on every call instead of the dictionary, and its key parameters hide the
    /// class constants of the same names, so the caller chooses which keys to read. The outputs
    /// start at 100, 100, 50 and 50 and change only when all four keys parse.
    /// </summary>
    public bool GetMiniMapDataFromPassData(string mapInfoFilePath, string mapName
        , string attrSizeXName, out float mapSizeX
        , string attrSizeZName, out float mapSizeZ
        , string attrCameraXName, out float mapCameraPosX
        , string attrCameraZName, out float mapCameraPosZ
        )
    {
        mapSizeX = 100f;
        mapSizeZ = 100f;
        mapCameraPosX = 50f;
        mapCameraPosZ = 50f;

        //json
        SimpleJSON.JSONNode tagRoot = ReadJsonFile(mapInfoFilePath, System.IO.FileMode.Open);
        if (tagRoot != null)
        {
            SimpleJSON.JSONNode mapNode = tagRoot[mapName];
            // The parsed values go into temporaries because ParseFloatNodeValue writes 0 on
            // failure, which would otherwise leave the outputs partly overwritten.
            float sizeX = mapSizeX, sizeZ = mapSizeZ, camX = mapCameraPosX, camZ = mapCameraPosZ;
            if (ParseFloatNodeValue(mapNode, attrSizeXName, ref sizeX)
                && ParseFloatNodeValue(mapNode, attrSizeZName, ref sizeZ)
                && ParseFloatNodeValue(mapNode, attrCameraXName, ref camX)
                && ParseFloatNodeValue(mapNode, attrCameraZName, ref camZ))
            {
                mapSizeX = sizeX;
                mapSizeZ = sizeZ;
                mapCameraPosX = camX;
                mapCameraPosZ = camZ;
                return true;
            }
        }
        else
        {
            UnityEngine.Debug.LogError( "Map Info Read Error!!!!");
        }

        return false;
    }

    public void WriteDataToMapData(string mapName
        , string attrSizeXName, float mapSizeX
        , string attrSizeZName, float mapSizeZ
        , string attrCameraXName, float mapCameraPosX
        , string attrCameraZName, float mapCameraPosZ
        )
    {
        //XML
        SecurityElement root = dom;
        if (root != null)
        {
        }
    }

    /// <summary>
    /// Sets or replaces attName on node with a JSON number; a null node is ignored.
    /// </summary>
    static void AddOrCreateNode(ref SimpleJSON.JSONNode node, string attName, float attData)
    {
        if (node != null)
        {
            node[attName] = new SimpleJSON.JSONData(attData);
        }
    }

    /// <summary>
    /// Opens the file read-only, reads all of it as UTF-8 and parses it, returning null for an
    /// empty file; exceptions from reading or parsing are logged and also give null.
    /// </summary>
    public static SimpleJSON.JSONNode ReadJsonFile(string fullPath_json, System.IO.FileMode mode = System.IO.FileMode.Open)
    {
        SimpleJSON.JSONNode jsonData = null;
        using (System.IO.Stream sr = new System.IO.FileStream(fullPath_json, mode, System.IO.FileAccess.Read))
        {
            if (sr != null)
            {
                using (System.IO.StreamReader sReader = new System.IO.StreamReader(sr, System.Text.Encoding.UTF8))
                {
                    if (sReader != null)
                    {
                        try
                        {
                            string retValue = sReader.ReadToEnd();

                            if (!string.IsNullOrEmpty(retValue))
                            {
                                jsonData = SimpleJSON.JSON.Parse(retValue);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            UnityEngine.Debug.LogError(ex.ToString());
                        }

                        sReader.Close();
                    }
                }

                sr.Close();
            }
        }

        return jsonData;

    }
}
