/*
 * Draws a ribbon trail between two transforms, m_baseTransform and m_tipTransform, by building a
 * world-space strip mesh each frame. InitBladeFlare must run first. It creates a separate
 * unparented GameObject with a MeshFilter, MeshRenderer, material and mesh, squares the distance
 * thresholds and records the tip start position. While Use is on, Update samples base/tip pairs
 * into m_points when the tip moves far enough, and can Catmull-Rom subdivide the last four samples
 * into m_smoothedPoints. It then drops points older than m_lifeTime and rebuilds the mesh from
 * whichever list is active. OnDisable destroys the trail object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//------------------------------ 拖尾 ------------------------------
// 拖尾特效
// 今后的扩展，  可插点跟只管插，特效自动适合
// 可自动生成跟随点 （插入基点、控制结尾点两个点）只进行拖尾的修改和跟随
public class BladeFlareProcedure : MonoBehaviour
{
    [System.Serializable]
    public class Point  
    {
        public float timeCreated; // 创建时间 
        public Vector3 basePosition; // 底部位置
        public Vector3 tipPostion; // 头部位置
    }

    /// <summary>
    /// Not serialized, so it starts false and only the Use setter turns the trail on.
    /// </summary>
    private bool m_use;
    public bool Use { set { m_use = value; } }
    [SerializeField]
    private bool m_emit;
    public bool Emit { set { m_emit = value; } }
    [SerializeField]
    private float m_emitTime;
    [SerializeField]
    private float m_lifeTime = 1f;
    [SerializeField]
    private float m_minVertexDistance = 0.1f;
    [SerializeField]
    private float m_maxVertexDistance = 6f;
    [SerializeField]
    private float m_maxAngle = 2f;
    [SerializeField]
    private Material m_material;
    [SerializeField]
    private bool m_useInterpolation = true;
    [SerializeField]
    private int m_subdivisions = 4;
    [SerializeField]
    private Color[] m_colors;
    [SerializeField]
    private float[] m_sizes;

    // Two Packing Together -- minVertexDistanceSqr 期望进行两帧之间的记录
    private float m_minVertexDistanceSqr;
    // Max Packing Together -- maxVertexDistanceSqr 最大进行两帧之间的包上点
    private float m_maxVertexDistanceSqr;

    [SerializeField]
    public Transform m_baseTransform;
    [SerializeField]
    public Transform m_tipTransform;
    private GameObject m_bladeFlareGo;
    private Mesh m_bladeFlareMesh;

    /// <summary>
    /// Tip position of the last point added (or of the slot at init); the minimum-distance test
    /// measures movement from here, not from the previous frame.
    /// </summary>
    private Vector3 m_lastPosition;
    private List<Point> m_points = new List<Point>();
    /// <summary>
    /// Can hold the same Point object several times, and its newest entry may be the very object
    /// that ends m_points.
    /// </summary>
    private List<Point> m_smoothedPoints = new List<Point>();
    

    void Awake()
    {
    }
    // 所有成员初始化都在插点中啦
    public void InitBladeFlare(Transform slot)
    {
        // A null slot leaves everything uninitialised.
        if (!slot) return;
        // Creation runs once. Later calls only reset m_lastPosition, so distance changes made
        // after the first call never reach the squared thresholds.
        if (m_bladeFlareGo == null)
        {
            m_bladeFlareGo = new GameObject("BladeFlare");
            m_bladeFlareGo.transform.position = Vector3.zero;
            m_bladeFlareGo.transform.rotation = Quaternion.identity;
            m_bladeFlareGo.transform.localScale = Vector3.one;
            // With no parent and an identity transform, the mesh vertices, which are world
            // positions of the two transforms, render where they are.
            m_bladeFlareGo.transform.parent = null;
            if (m_bladeFlareGo.GetComponent<MeshFilter>() == null) m_bladeFlareGo.AddComponent<MeshFilter>();
            if (m_bladeFlareGo.GetComponent<MeshRenderer>() == null) m_bladeFlareGo.AddComponent<MeshRenderer>();

            // 根据自我成长的原则，首先自己找资源
            if (m_material == null)
            {
                // Fallback when the inspector left the material empty; if it is still null the
                // trail is switched off.
                m_material = AssetsUtils.ResourcesLoad("Prefab/role/monster/blade", null) as Material;
            }
            if (m_material != null) m_bladeFlareGo.renderer.material = m_material;
            else Use = false;

            if (m_bladeFlareMesh == null)
            {
                m_bladeFlareMesh = new Mesh();
                m_bladeFlareMesh.name = name + "BladeFlareMesh";
            }
            m_bladeFlareGo.GetComponent<MeshFilter>().mesh = m_bladeFlareMesh;

            m_minVertexDistanceSqr = m_minVertexDistance * m_minVertexDistance;
            m_maxVertexDistanceSqr = m_maxVertexDistance * m_maxVertexDistance;
        }
        m_lastPosition = slot.position;
    }

    /// <summary>
    /// The mesh object stays in m_bladeFlareMesh and the point lists are kept, so a later
    /// InitBladeFlare builds a new GameObject around the same mesh.
    /// </summary>
    void OnDisable()
    {
        Destroy(m_bladeFlareGo);
    }

    void Update()
    {
        if (!m_use || !m_tipTransform) return;
        // 自动记录emit think -- 记录时间直到关闭，只在sprite 上使用，粗糙的只是拿来实验实验
        if (m_emit && m_emitTime != 0f)
        {
            m_emitTime -= Time.deltaTime;
            if (m_emitTime == 0f) m_emitTime = -1f;
            if (m_emitTime < 0f) m_emit = false;
        }
        // Without a main camera, point removal and the mesh rebuild are also skipped.
        if (!Camera.main) return;

        // 这里是核心。     新加点(可能是相距太远，新增两个点)， 溶解点
        // 目前最简单的方法是大于最小，小于最大，角度小于最大时，新加一个点
        float minTravel = (m_lastPosition - m_tipTransform.position).sqrMagnitude;

        // Squared distances are compared with squared thresholds to avoid a square root. The mesh
        // steps below assume InitBladeFlare has created m_bladeFlareMesh.
        if (m_emit && minTravel > m_minVertexDistanceSqr)
        {
            // 估计需要加点了
            bool addNewPoint = false;
            // An angle needs three stored points, so until then every qualifying move adds a
            // point.
            if (m_points.Count < 3)
            {
                // 只有一个点的话，强加点上去
                addNewPoint = true;
            }
            else
            {
                // 否则，按照正常游戏逻辑，判断一个是否需要进行补点
                Vector3 a = m_points[m_points.Count - 2].tipPostion - m_points[m_points.Count - 3].tipPostion;
                // The newest stored point is rewritten to the current tip whenever no point is
                // added, so b follows the blade. A bend sharper than m_maxAngle degrees, or a jump
                // over the maximum distance, forces a new sample.
                Vector3 b = m_points[m_points.Count - 1].tipPostion - m_points[m_points.Count - 2].tipPostion;
                // 角过大|点相距太远。   角指的是夹角，由于经常一帧移动距离太长，所以插点很重要
                if (Vector3.Angle(a, b) > m_maxAngle || minTravel > m_maxVertexDistanceSqr)
                {
                    addNewPoint = true;
                }
            }

            if (addNewPoint)
            {
                Point p = new Point();
                p.basePosition = m_baseTransform.position;
                p.tipPostion = m_tipTransform.position;
                p.timeCreated = Time.time;

                m_points.Add(p);
                // Moving the reference only on an add means small per-frame moves accumulate until
                // they pass the minimum distance.
                m_lastPosition = m_tipTransform.position;

                // 除了新增这个点，只一个点不会进行插值计算， 如果不为1，那么将这个点进行了子插值分割
                if (m_useInterpolation)
                {
                    // 插点功能
                    if (m_points.Count == 1)
                    {
                        m_smoothedPoints.Add(p);
                    }
                    else if (m_points.Count > 1)
                    {
                        // Reserves m_subdivisions + 1 slots, five with the default 4, all
                        // referencing p. Below four points these shared references mean writes to
                        // the last slot also change the newest raw point.
                        for (int j = 0; j < m_subdivisions + 1; j++)
                        {
                            m_smoothedPoints.Add(p);
                        }
                    }

                    // 次数大于4? ||  4帧
                    if (m_points.Count >= 4)
                    {
                        // 将当前帧new -3  4个点的位置列出来的话
                        Vector3[] tipPositions = new Vector3[4] { m_points[m_points.Count - 4].tipPostion, m_points[m_points.Count - 3].tipPostion, m_points[m_points.Count - 2].tipPostion, m_points[m_points.Count - 1].tipPostion };
                        // The curve through the last four tip samples, and separately through the
                        // base samples, is written over the tail of the smoothed list.
                        System.Collections.Generic.IEnumerable<Vector3> tipInterpolated = Interpolate.NewCatmullRom(tipPositions, m_subdivisions, false);
                        Vector3[] basePositions = new Vector3[4] { m_points[m_points.Count - 4].basePosition, m_points[m_points.Count - 3].basePosition, m_points[m_points.Count - 2].basePosition, m_points[m_points.Count - 1].basePosition };
                        System.Collections.Generic.IEnumerable<Vector3> baseInterpolated = Interpolate.NewCatmullRom(basePositions, m_subdivisions, false);

                        // 进行插值后，在根据差值结果进行赋值
                        List<Vector3> tipPos = new List<Vector3>(tipInterpolated);
                        List<Vector3> basePos = new List<Vector3>(baseInterpolated);
                        float t1 = m_points[m_points.Count - 4].timeCreated;
                        float t2 = m_points[m_points.Count - 1].timeCreated;
                        for (int j = 0; j < tipPos.Count; j++)
                        {
                            // Aligns samples to the list end: with 13 samples and 16 entries, j =
                            // 0 writes index 3 and j = 12 writes index 15. Indices below zero are
                            // skipped.
                            int s = m_smoothedPoints.Count - (tipPos.Count - j);
                            if (s > -1 && s < m_smoothedPoints.Count)
                            {
                                Point sp = new Point();
                                sp.basePosition = basePos[j];
                                sp.tipPostion = tipPos[j];
                                // Creation times spread linearly from the oldest to the newest of
                                // the four points. j / count never reaches 1, so with 13 samples
                                // the last one gets 12/13 of the way to t2. Each sample is a new
                                // Point, which detaches the slot from the shared placeholder.
                                sp.timeCreated = Mathf.Lerp(t1, t2, (float)j / (float)tipPos.Count);
                                m_smoothedPoints[s] = sp;
                            }
                        }
                    }
                    else
                    {
                        // 不符合前面，差值，将新点赋值给线
                        m_points[m_points.Count - 1].basePosition = m_baseTransform.position;
                        m_points[m_points.Count - 1].tipPostion = m_tipTransform.position;

                        m_smoothedPoints[m_smoothedPoints.Count - 1].basePosition = m_baseTransform.position;
                        m_smoothedPoints[m_smoothedPoints.Count - 1].tipPostion = m_tipTransform.position;
                    }
                }
            }
            // 在一定的时间后，这些数据只能保存死了
            else
            {
                // 赋值上一个的信息！！
                if (m_points.Count > 0)
                {
                    // When moving but not adding, the newest point tracks the tip so the trail end
                    // stays on the blade.
                    m_points[m_points.Count - 1].basePosition = m_baseTransform.position;
                    m_points[m_points.Count - 1].tipPostion = m_tipTransform.position;
                }

                if (m_useInterpolation && m_smoothedPoints.Count > 0)
                {
                    m_smoothedPoints[m_smoothedPoints.Count - 1].basePosition = m_baseTransform.position;
                    m_smoothedPoints[m_smoothedPoints.Count - 1].tipPostion = m_tipTransform.position;
                }
            }
        }

        // 点的记录直有很多方法来进行删除操作
        RemoveOldPoints(m_points);
        // Clearing the mesh when no points remain removes the stale strip, which would otherwise
        // stay on screen.
        if (m_points.Count == 0) m_bladeFlareMesh.Clear();

        if (m_useInterpolation)
        {
            RemoveOldPoints(m_smoothedPoints);
            if (m_smoothedPoints.Count == 0) m_bladeFlareMesh.Clear();
        }

        List<Point> activePoints = null;
        if (m_useInterpolation)
            activePoints = m_smoothedPoints;
        else
            activePoints = m_points;

        // 当有大于一个点时
        if (activePoints.Count > 1)
        {
            // 刷新所有点的信息
            int vertexCount = activePoints.Count * 2;
            // N points give 2N vertices (base and tip) and N-1 quads of two triangles. Example: N
            // = 5 gives 10 vertices and 24 indices.
            int triCount = (activePoints.Count - 1) * 2 * 3;
            Vector3[] vertices = new Vector3[vertexCount];
            Vector2[] uvs = new Vector2[vertexCount];
            Color[] colors = new Color[vertexCount];
            int[] tris = new int[triCount];

            for (int i = 0; i < activePoints.Count; i++)
            {
                Point p = activePoints[i];

                // Normalised age. Old points were removed at the same Time.time, so this stays at
                // or below 1.
                float timeAlive = (Time.time - p.timeCreated) / m_lifeTime;
                Color c = Color.Lerp(Color.white, Color.clear, timeAlive);   // if dead return clear
                #region lerp color
                // 颜色的渐变
                if (m_colors != null && m_colors.Length > 0)
                {
                    // Age is spread across the colour keys. With 3 colours and age 0.75: colorTime
                    // 1.5, min 1, max 2, lerp 0.5, halfway from colours[1] to [2]. With one
                    // colour, Clamp gives max 1 and the guards below pull it back to 0.
                    float colorTime = timeAlive * (m_colors.Length - 1);
                    float min = Mathf.Floor(colorTime);
                    float max = Mathf.Clamp(Mathf.Ceil(colorTime), 1, m_colors.Length - 1);
                    float lerp = Mathf.InverseLerp(min, max, colorTime);

                    if (min >= m_colors.Length) min = m_colors.Length - 1;
                    if (min < 0) min = 0;
                    if (max >= m_colors.Length) max = m_colors.Length - 1;
                    if (max < 0) max = 0;
                    c = Color.Lerp(m_colors[(int)min], m_colors[(int)max], lerp);
                }
                #endregion


                #region 大小线性变化
                // With no sizes the width stays 0 and the vertices sit exactly on the base and
                // tip.
                float size = 0f;
                if (m_sizes != null && m_sizes.Length > 0)
                {
                    float sizeTime = timeAlive * (m_sizes.Length - 1);
                    float min = Mathf.Floor(sizeTime);
                    float max = Mathf.Clamp(Mathf.Ceil(sizeTime), 1, m_sizes.Length - 1);
                    float lerp = Mathf.InverseLerp(min, max, sizeTime);

                    if (min >= m_sizes.Length) min = m_sizes.Length - 1;
                    if (min < 0) min = 0;
                    if (max >= m_sizes.Length) max = m_sizes.Length - 1;
                    if (max < 0) max = 0;
                    size = Mathf.Lerp(m_sizes[(int)min], m_sizes[(int)max], lerp);
                }
                #endregion



                // Not normalised, so width scales with blade length: size 0.2 extends each end by
                // 10% of the base-to-tip segment.
                Vector3 up = (p.tipPostion - p.basePosition);

                // 赋值 粗细计算
                vertices[i * 2] = p.basePosition - up * (size * 0.5f);
                vertices[i * 2 + 1] = p.tipPostion + up * (size * 0.5f);


                // 赋值颜色计算
                colors[i * 2] = c;
                colors[i * 2 + 1] = c;


                // 赋值坐标计算
                float uvFactor = (float)i / (float)activePoints.Count;

                // u runs i/N, so the last column ends at (N-1)/N rather than 1. v is 0 at the base
                // and 1 at the tip.
                uvs[i * 2].x = uvFactor;
                uvs[i * 2].y = 0f;
                uvs[i * 2 + 1].x = uvFactor;
                uvs[i * 2 + 1].y = 1f;


                // 三角形组成计算
                if (i > 0)
                {
                    // Two triangles join column i-1 to column i. For i = 1 they are 0,1,2 and
                    // 3,2,1.
                    tris[(i - 1) * 6] = (i * 2) - 2;
                    tris[(i - 1) * 6 + 1] = (i * 2) - 1;
                    tris[(i - 1) * 6 + 2] = i * 2;

                    tris[(i - 1) * 6 + 3] = i * 2 + 1;
                    tris[(i - 1) * 6 + 4] = i * 2;
                    tris[(i - 1) * 6 + 5] = (i * 2) - 1;
                }
            }

            // Clearing first stops the old triangle indices from being checked against a shorter
            // new vertex array.
            m_bladeFlareMesh.Clear();
            m_bladeFlareMesh.vertices = vertices;
            m_bladeFlareMesh.colors = colors;
            m_bladeFlareMesh.uv = uvs;
            m_bladeFlareMesh.triangles = tris;

            // 变化uv-offset 变量，产生流动效果
            float temp = Time.time % Mathf.PI;
            // Sine of time modulo π swings 0 to 1 to 0, restarting every π seconds, and is fed to
            // the shader as a scrolling offset.
            if (m_bladeFlareGo != null) m_bladeFlareGo.renderer.material.SetFloat("_UVOffset", Mathf.Sin(temp));
        }
    }

    // 删内操作删除，老化时间超出 lifeTime
    private void RemoveOldPoints(List<Point> pointList)
    {
        // Removal happens after the scan because removing during the index loop would skip
        // entries. Shared references appear once per slot in removeList, so each Remove takes out
        // one occurrence.
        List<Point> removeList = new List<Point>();
        for (int j = 0; j < pointList.Count; j++)
        {
            float aliveTime = Time.time - pointList[j].timeCreated;
            if (aliveTime > m_lifeTime)
            {
                removeList.Add(pointList[j]);
            }
        }

        for (int j = 0; j < removeList.Count; j++)
        {
            pointList.Remove(removeList[j]);
        }
    }
}
