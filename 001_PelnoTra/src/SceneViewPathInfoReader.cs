/*
 * Loads camera waypoint paths for the SceneView editor into one dictionary keyed by path name,
 * then builds iTweenPathEX objects from them. The paths come from a JSON file and then an XML
 * file, both in the minimap directory. Initialize runs InitInfoReader and then InitPrefabCache.
 * When the JSON file exists, InitInfoReader clears and refills the dictionary from it, then
 * InitSceneViewPathXML loads the XML tree into dom and adds or replaces entries by element tag.
 * InitializeiTweenPathEX later looks a name up, clones the cached prefab and copies the waypoints,
 * play time and name onto its iTweenPathEX component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

using System.Security;
using System.Security.Permissions;
using Mono.Xml;
using System;
using System.IO;
using Common;
using CommonHelper = Common.CommonHelper;
using GameLogic;
using System.Text;
using System.Globalization;
using Game;
using PelnoTra;


/// <summary>
/// usefull   对iTweenPathEX摄像机路点编辑界面SceneView中读取XML脚本的接口
/// </summary>
public class SceneViewPathInfoReader : Singleton<SceneViewPathInfoReader>
{
    /// <summary>
    /// Parsed form of one path: the waypoints in file order, the play time later copied to
    /// iTweenPathEX.totalePlayTime, and the path's name; curveTime stays 1 when nothing is read for
    /// it.
    /// </summary>
    public class iTweenPathEXData
    {
        public List<Vector3> nodes = new List<Vector3>();
        public float curveTime = 1f;
        public string curveName = string.Empty;
    }

    #region 资源缓存
    //iTweenPathEXPrefab
    private static CommonHelper.ContainerUtils.CacheDataByCommand<GameObject> ms_iTweenPathEX_Prefab;
    #endregion

    #region constant path
    //iTweenPathEXdataFileName
    public static readonly string msr_sceneViewiTweenDataFileName = "SceneViewiTweenData.json";
    /// <summary>
    /// The XML data file lives next to the JSON one and is read after it; the root tag below is
    /// used only when a new, empty document has to be built.
    /// </summary>
    public static readonly string msr_sceneViewiTweenDataFileName_XML = "SceneViewiTweenData.xml";
    public static readonly string msr_sceneViewiTweenData_XMLRoot = "SceneViewiTweenData";
    //iTweenPathEXPrefabPath
    static readonly string msr_sceneViewiTweenPathEXPrefabPath = "Default/Scene/SceneView/MovePathSample";

    /// <summary>
    /// json数据关键字
    /// </summary>
    static readonly string msr_vec3_x = "x";
    static readonly string msr_vec3_y = "y";
    static readonly string msr_vec3_z = "z";
    /// <summary>
    /// Only the first array element of a path is checked for this key; see GetSingleiTweenData.
    /// </summary>
    static readonly string msr_curveTime = "curveTime";
    #endregion

    /// <summary>
    /// Both loaders store by indexer, so an XML entry whose tag matches a JSON key replaces the
    /// JSON data.
    /// </summary>
    private Dictionary<string, iTweenPathEXData> m_sceneView_iTweenPaths = new Dictionary<string, iTweenPathEXData>();

    #region properties

    /// <summary>
    /// Returns the live dictionary rather than a copy, so changes made through it change what
    /// InitializeiTweenPathEX finds.
    /// </summary>
    public Dictionary<string, iTweenPathEXData> sceneView_iTweenPaths
    {
        get
        {
            return m_sceneView_iTweenPaths;
        }
    }

    //获取现存工程中拥有路点数据的节点名字
    public string[] getAllExistsPathNames
    {
        get
        {
            // Names are taken from the XML tree in dom only, so paths that exist only in the JSON
            // file are not listed. A child that is not a SecurityElement leaves a null slot at its
            // index. Null is returned while dom is unset or has no children list.
            if (dom != null)
            {
                ArrayList childs = dom.Children;
                if (childs != null)
                {
                    string[] nodesName = new string[childs.Count];

                    for (int i = 0; i < childs.Count; i++)
                    {
                        SecurityElement sElmt = childs[i] as SecurityElement;
                        if (sElmt != null)
                        {
                            nodesName[i] = sElmt.Tag;
                        }
                    }

                    return nodesName;
                }
            }

            return null;
        }
    }

    #endregion

    #region override methods

    public override void Initialize()
    {
        base.Initialize();
        // Both the path data and the prefab cache must be in place before InitializeiTweenPathEX
        // can build an object.
        InitInfoReader();
        InitPrefabCache();
    }

    public override void Uninitialize()
    {
        // The cache field is static; nulling it after release lets a later InitPrefabCache build a
        // new one.
        if (ms_iTweenPathEX_Prefab != null)
        {
            ms_iTweenPathEX_Prefab.Release();
            ms_iTweenPathEX_Prefab = null;
        }
    }

    #endregion

    #region functions

    public void InitInfoReader()
    {
        string filePath = GameFilePathDef.MinimapDirPath + "/" + msr_sceneViewiTweenDataFileName;
        if (File.Exists(filePath))
        {
            // The clear runs only when the JSON file exists; without the file, entries from an
            // earlier load stay and the XML pass adds to them.
            if (m_sceneView_iTweenPaths != null)
            {
                m_sceneView_iTweenPaths.Clear();
            }

            using (Stream stm = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader s = new StreamReader(stm, Encoding.UTF8))
                {
                    if (s != null)
                    {
                        string msg = s.ReadToEnd();
                        if (string.IsNullOrEmpty(msg) == false)
                        {
                            JSONNode jNode = JSON.Parse(msg);
                            if (jNode != null)
                            {
                                // Only a top-level JSON object is used: each key is a path name
                                // and its value an array of waypoint objects, e.g.
                                // {"PathA":[{"x":"0","y":"2","z":"5","curveTime":"3"}]}.
                                JSONClass singleJson = jNode as JSONClass;
                                if (singleJson != null)
                                {
                                    foreach (KeyValuePair<string, JSONNode> kp in singleJson)
                                    {
                                        string nodeName = kp.Key;
                                        JSONNode singleNode = kp.Value;
                                        if (string.IsNullOrEmpty(nodeName) == false && singleNode != null)
                                        {
                                            iTweenPathEXData singleiTweenData = GetSingleiTweenData(nodeName, singleNode);
                                            if (singleiTweenData != null)
                                            {
                                                m_sceneView_iTweenPaths[nodeName] = singleiTweenData;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        //init from XML
        InitSceneViewPathXML();
    }

    /// <summary>
    /// 对预设进行动态加载，使用缓存机制
    /// </summary>
    public void InitPrefabCache()
    {
        // The cache is built only while the static field is null. Its loader fetches the prefab by
        // resource path and makes sure it carries an iTweenPathEX component before returning it. A
        // null load result is passed back as is.
        if (ms_iTweenPathEX_Prefab == null)
        {
            CommonHelper.ContainerUtils.CacheDataByCommand<UnityEngine.GameObject>.CacheDataByCommandMethod method = () =>
            {
                UnityEngine.GameObject go = null;
                //load from resource
                go = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(
                    msr_sceneViewiTweenPathEXPrefabPath, null);

                if (go != null)
                {
                    UnityUtils.RequireComponent<iTweenPathEX>(go);
                }

                return go;
            };

            CommonHelper.ContainerUtils.CacheDataByCommand<GameObject>.CacheDataDecision decision =
                () => { return true; };

            ms_iTweenPathEX_Prefab = new CommonHelper.ContainerUtils.CacheDataByCommand<UnityEngine.GameObject>(method, decision);
        }
    }

    /// <summary>
    /// Each array element becomes one waypoint, with x, y and z read through GetAttributeData, so a
    /// missing coordinate becomes 1 rather than 0. A non-array node or an empty array gives null,
    /// which the caller skips. Example: [{x:"1",y:"2",z:"3",curveTime:"4"},{x:"5"}] yields nodes
    /// (1,2,3) and (5,1,1) with curveTime 4.
    /// </summary>
    public iTweenPathEXData GetSingleiTweenData(string nodeName, JSONNode singleiTweenNode)
    {
        if (singleiTweenNode != null)
        {
            JSONArray jArray = singleiTweenNode as JSONArray;
            if (jArray != null && jArray.Count > 0)
            {
                iTweenPathEXData iTweenData = new iTweenPathEXData();
                for (int i = 0; i < jArray.Count; i++)
                {
                    JSONNode singleData = jArray[i];
                    if (i == 0)
                    {
                        iTweenData.curveTime = GetAttributeData(singleData, msr_curveTime);
                    }
                    iTweenData.nodes.Add(new Vector3(GetAttributeData(singleData, msr_vec3_x),
                                                        GetAttributeData(singleData, msr_vec3_y),
                                                        GetAttributeData(singleData, msr_vec3_z)));
                }

                iTweenData.curveName = nodeName;
                return iTweenData;
            }
        }

        return null;
    }

    /// <summary>
    /// Falls back to 1 for a null or non-object node, a missing or empty value, or text that does
    /// not parse, so callers cannot tell a real 1 from a missing value.
    /// </summary>
    private float GetAttributeData(JSONNode node, string attributeName)
    {
        if (node != null)
        {
            JSONClass singleData = node as JSONClass;
            if (singleData != null)
            {
                // The value is read as a string and parsed with float.TryParse using the invariant
                // culture, so a dot is the decimal separator.
                string result = (string)singleData[attributeName];
                if (string.IsNullOrEmpty(result) == false)
                {
                    float floatValue = 1.0f;
                    if (float.TryParse(result, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
                    {
                        return floatValue;
                    }
                }
            }
        }

        return 1.0f;
    }

    /// <summary>
    /// 对iTweenPathEX路点路径节点进行初始化
    /// </summary>
    public bool InitializeiTweenPathEX(string iTweenPathEXName, ref iTweenPathEX initediTweenPathEX)
    {
        // Returns true once a stored path with at least one waypoint is found, even if no object
        // gets built. The ref argument is replaced only inside InitPrefab, so it keeps its
        // incoming value when the prefab cache is unset or yields nothing. The lookup name is
        // written back into the stored curveName, which becomes the new object's name.
        bool isFindData = false;
        iTweenPathEXData targetData = null;
        if (m_sceneView_iTweenPaths != null)
        {
            m_sceneView_iTweenPaths.TryGetValue(iTweenPathEXName, out targetData);
        }

        if (targetData != null && targetData.nodes.Count > 0)
        {
            isFindData = true;
            targetData.curveName = iTweenPathEXName;
            InitPrefab(targetData, ref initediTweenPathEX);
        }

        return isFindData;
    }

    /// <summary>
    /// 初始化预制体的路径信息以及对应数据
    /// </summary>
    private void InitPrefab(iTweenPathEXData pathData, ref iTweenPathEX initediTweenPathEX)
    {
        // Each call clones a new object. Its nodes field receives the same List instance held in
        // the dictionary, so editing the path on one object changes the stored data and every
        // other object built from that entry.
        if (pathData != null && ms_iTweenPathEX_Prefab != null)
        {
            GameObject prefabTween = ms_iTweenPathEX_Prefab.GetCacheData();

            if (prefabTween != null)
            {
                GameObject instantiatedTween = UnityEngine.Object.Instantiate(prefabTween) as GameObject;
                if (instantiatedTween != null)
                {
                    instantiatedTween.name = pathData.curveName;
                    initediTweenPathEX = UnityUtils.RequireComponent<iTweenPathEX>(instantiatedTween);
                    if (initediTweenPathEX != null)
                    {
                        initediTweenPathEX.PathName = pathData.curveName;
                        initediTweenPathEX.totalePlayTime = pathData.curveTime;
                        initediTweenPathEX.nodes = pathData.nodes;
                    }
                }
            }
        }
    }
    #endregion

    #region XML save
    //Xml
    SecurityElement dom;
    /// <summary>
    /// Null until InitSceneViewPathXML has run.
    /// </summary>
    public SecurityElement getDom
    {
        get
        {
            return dom;
        }
    }

    /// <summary>
    /// 保存xml文档的文件路径
    /// </summary>
    public static string xmlFilePath
    {
        get
        {
            // Same directory as the JSON file, so both sources are read from
            // GameFilePathDef.MinimapDirPath.
            return string.Format("{0}/{1}",
                GameFilePathDef.MinimapDirPath,
                msr_sceneViewiTweenDataFileName_XML);
        }
    }

    /// <summary>
    /// 初始化xml保存对象
    /// </summary>
    public void InitSceneViewPathXML()
    {
        string filePath = xmlFilePath;
        // An empty file is created when none exists so the load below has a file to open; if
        // loading yields no tree, a fresh root element is used instead.
        if (File.Exists(filePath) == false)
        {
            //若不存在此xml文件则创建新的文件
            using (FileStream stream = File.Create(filePath))
            {
                if (stream != null)
                {
                    stream.Flush();
                    stream.Close();
                }
            }
        }
        {
            SecurityParser xmlPaser = MonoXmlUtils.LoadXml(filePath);
            if (xmlPaser != null)
            {
                dom = xmlPaser.ToXml();
            }

            if (dom == null)
            {
                dom = new SecurityElement(msr_sceneViewiTweenData_XMLRoot);
            }

            #region 读取最新的路点信息
            if (dom != null)
            {
                ArrayList childs = dom.Children;
                if (childs != null)
                {
                    // Children are keyed by tag, so of two elements with the same tag only the
                    // later one remains. Children with no valid waypoint are skipped and leave any
                    // JSON entry of that name untouched.
                    for (int i = 0; i < childs.Count; i++)
                    {
                        SecurityElement sElmt = childs[i] as SecurityElement;
                        if (sElmt != null)
                        {
                            iTweenPathEXData nodeEXData = GetXMLNodeEXData(sElmt);
                            if (nodeEXData != null)
                            {
                                m_sceneView_iTweenPaths[sElmt.Tag] = nodeEXData;
                            }
                        }
                    }
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// 根据名字检索xml子节点
    /// </summary>
    /// <param name="nodePath">子节点名字</param>
    /// <returns>找到的节点，未找到则为null</returns>
    private SecurityElement GetXMLNode(string nodePath)
    {
        if (dom != null)
        {
            // Returns null before the XML has been loaded.
            return dom.SearchForChildByTag(nodePath);
        }

        return null;
    }

    /// <summary>
    /// 获取相机路点信息中的路点数据
    /// </summary>
    public iTweenPathEXData GetXMLNodeEXData(SecurityElement tagNode)
    {
        // Expects a Nodes child whose children, of any tag, carry x, y and z attributes, plus an
        // optional curveTime child with a Time attribute, e.g. <PathA><Nodes><P x="1" y="2"
        // z="3"/></Nodes><curveTime Time="4"/></PathA>.
        if (tagNode != null)
        {
            iTweenPathEXData eXData = new iTweenPathEXData();
            bool findAnyPointData = false;
            SecurityElement nodesNode = tagNode.SearchForChildByTag("Nodes");
            if (nodesNode != null && nodesNode.Children != null)
            {
                ArrayList childs = nodesNode.Children;
                for (int i = 0; i < childs.Count; i++)
                {
                    float xValue = 0;
                    float yValue = 0;
                    float zValue = 0;
                    SecurityElement singleNode = childs[i] as SecurityElement;
                    // A point is kept only if all three attributes parse with the invariant
                    // culture. A child missing y, for example, is dropped whole instead of
                    // defaulting to 1 as in the JSON reader.
                    if (singleNode != null
                        && float.TryParse(singleNode.Attribute("x"), NumberStyles.Float, CultureInfo.InvariantCulture, out xValue)
                        && float.TryParse(singleNode.Attribute("y"), NumberStyles.Float, CultureInfo.InvariantCulture, out yValue)
                        && float.TryParse(singleNode.Attribute("z"), NumberStyles.Float, CultureInfo.InvariantCulture, out zValue))
                    {
                        findAnyPointData = true;
                        eXData.nodes.Add(new Vector3(xValue, yValue, zValue));
                    }
                }
            }

            SecurityElement curveTimeNode = tagNode.SearchForChildByTag("curveTime");
            if (curveTimeNode != null)
            {
                float timeValue = 0;
                // A missing or unparsable Time keeps the default of 1.
                if (float.TryParse(curveTimeNode.Attribute("Time"), NumberStyles.Float, CultureInfo.InvariantCulture, out timeValue))
                {
                    eXData.curveTime = timeValue;
                }
            }

            // A path with no valid point returns null even if a curveTime was read, so it never
            // enters the dictionary.
            if (findAnyPointData)
            {
                return eXData;
            }
        }

        return null;
    }
    #endregion
}
