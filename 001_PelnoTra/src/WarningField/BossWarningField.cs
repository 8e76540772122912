/*
 * Draws a ground warning outline around a monster while it casts an area skill, and pulses the
 * outline's transparency. AddWarningField attaches this component to a Monster that has an Aoe
 * skill, and may show a guide panel. On Start, GetShapeType turns the skill's search type and
 * ranges into a shape and parameters. CreateMesh then has one Draw method fill the shared
 * m_vertices, m_triangles and m_uv arrays and copies them into a Mesh, and CreateField puts a copy
 * of that mesh on a child object with its own copy of a statically cached material. Update keeps
 * the child on the owner's position and yaw, and DeleteWarningField tears it down and closes the
 * guide panel.
 */
using PelnoTra;
using UnityEngine;
namespace WarningField
{
    public class BossWarningField : MonoBehaviour
    {
        /// <summary>
        /// Full turn in degrees; divided by m_quality to get the angular step of the ring.
        /// </summary>
        private const float CircleDeg = 360f;

        /// <summary>
        /// Child object carrying the MeshFilter and MeshRenderer; it is created in CreateField and
        /// moved every Update, so Update depends on Start having run.
        /// </summary>
        private GameObject m_field;

        /// <summary>
        /// Set by GetShapeType from m_skillInfo when the skill's search type matches one of its
        /// cases; otherwise it keeps whatever was assigned before Start. The meaning of
        /// m_parameters depends on the shape: circle [radius], rectangle [length, halfWidth],
        /// sector [half angle in degrees, radius].
        /// </summary>
        public WarningFieldShape m_shapeType;
        public float[] m_parameters = null;

        /// <summary>
        /// Resource path loaded through AssetsUtils.ResourcesLoad the first time any field is
        /// created.
        /// </summary>
        private const string matPath = "Default/Combat/WarningFieldMat";
        /// <summary>
        /// Loaded once and shared by every instance; each field renders an Instantiate copy, so
        /// per-field colour changes do not reach it.
        /// </summary>
        private static Material WarningFieldMat;

        /// <summary>
        /// Entity whose position and facing (in radians) orient the mesh and move the child each
        /// frame; it must be set before Start, because CreateMesh reads it.
        /// </summary>
        private PelroTo.Entity m_owner;
        /// <summary>
        /// Owner facing, in radians, as of the last rotation applied; Update rotates the child by
        /// the difference from this value.
        /// </summary>
        private float m_curFacing;
        public PelroTo.Entity Owner
        {
            set { this.m_owner = value; }
            get { return this.m_owner; }
        }

        private float m_margin = 1.0f;
        private const float SectorMargin = 1.5f;

        /// <summary>
        /// Number of ring segments in DrawCircleMesh; 36 gives a 10° step.
        /// </summary>
        private int m_quality = 36;

        /// <summary>
        /// 场景中地面引导特效显示的最大数量限制
        /// </summary>
        public const int MaxGuideCount = 3;

        /// <summary>
        /// 场景中地面引导特效显示的数量
        /// </summary>
        public static int AoeGuideCount = 0;

        /// <summary>
        /// 地面引导特效的颜色值（淡至线1）
        /// </summary>
        private float m_alphaValue = 0.0f;

        /// <summary>
        /// 地面引导特效的颜色值增量
        /// </summary>
        private const float deltaAlphaValue = 0.05f;

        /// <summary>
        /// 地面引导特效材质（用贴图）
        /// </summary>
        private Material m_mat;

        /// <summary>
        /// 地面引导特效颜色增减标志（淡至线1）
        /// </summary>
        private bool isAlphaIncrease = false;

        /// <summary>
        /// Vertex count of the last circle or rectangle build; DrawNewSectorMesh sizes its arrays
        /// locally and leaves this value untouched.
        /// </summary>
        private int m_verticesCount;
        /// <summary>
        /// Output of whichever Draw method ran last; CreateMesh copies these three arrays into the
        /// Mesh immediately afterwards.
        /// </summary>
        private Vector3[] m_vertices;
        private Vector2[] m_uv;
        private int[] m_triangles;

		/// <summary>
		/// Skill being warned about; GetShapeType reads it in Start, so AddWarningField sets it
		/// right after AddComponent.
		/// </summary>
		public SkillProtoClient m_skillInfo;

        /// <summary>
        /// Group id of the guide model that AddWarningField shows; DeleteWarningField closes the
        /// panel only when its model carries this id.
        /// </summary>
        public static int AoeGuideShowOneId = 11011;

        /// <summary>
        /// Builds a ring of m_quality quads, each lineWidth thick, from radius-1 out to radius.
        /// Positions are local to the field, centred on the boss. Example: radius
        /// 5 gives a band from 4 to 5 with a 10° step.
        /// </summary>
        private void DrawCircleMesh(Mesh mesh, float[] paras, bool isCenterPlayer = false)
        {
            // paras[0] is the outer radius; the band runs from radius - lineWidth to radius.
            float radius = paras[0];
            // The arrays are sized for 36 segments at 4 vertices and 6 indices each (144 and 216),
            // which matches the default m_quality the loop runs over.
            int circleCnt = 36;
            m_verticesCount = circleCnt * 4;
            int trianglesCount = circleCnt * 6;
            float lineWidth = 1.0f;

            // Facing converted to degrees; the (sin, 0, cos) vectors below measure it from +Z
            // toward +X.
            float facing = Mathf.Rad2Deg * m_owner.facing;
            float gap = CircleDeg / m_quality;
            float startFacing = facing;
            float endFacing = facing + gap;

            Vector3[] vertices = new Vector3[m_verticesCount];
            Vector2[] uv = new Vector2[m_verticesCount];
            int[] triangles = new int[trianglesCount];
            Vector3 facingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * facing), 0, Mathf.Cos(Mathf.Deg2Rad * facing));
            Vector3 cent;
            // Ring centre: on the owner for CenterCircleFrame, otherwise pushed radius units along
            // the facing so that the outer edge passes through the owner. Example: radius 5 facing
            // +Z puts the centre at (0, 0, 5).
            if (isCenterPlayer)
                cent = Vector3.zero;
            else
                cent = facingVec * radius;
            // Inner radius; with the fixed lineWidth of 1, a radius below 1 places the inner
            // points past the centre.
            float r = radius - lineWidth;
            for (int i = 0; i < m_quality; i++)
            {
                Vector3 fromFacingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * startFacing), 0, Mathf.Cos(Mathf.Deg2Rad * startFacing));
                Vector3 endFacingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * endFacing), 0, Mathf.Cos(Mathf.Deg2Rad * endFacing));
                //0,1
                //3,2
                int v0 = i * 4;
                int v1 = i * 4 + 1;
                int v2 = i * 4 + 2;
                int v3 = i * 4 + 3;
                // v0 and v1 lie on the inner circle at the segment's start and end angles; v2 and
                // v3 are pushed outward by lineWidth along the same directions.
                vertices[v0] = cent + r * fromFacingVec;
                vertices[v1] = cent + r * endFacingVec;
                vertices[v2] = vertices[v1] + lineWidth * endFacingVec;
                vertices[v3] = vertices[v0] + lineWidth * fromFacingVec;
                // The inner edge gets v = 0.1 and the outer edge v = 1.0, so the texture's
                // vertical axis runs across the band.
                uv[v0] = new Vector2(0.1f, 0.1f);
                uv[v1] = new Vector2(1.0f, 0.1f);
                uv[v2] = new Vector2(1.0f, 1.0f);
                uv[v3] = new Vector2(0.1f, 1.0f);
                // Two triangles per quad, (v3, v1, v0) and (v3, v2, v1), sharing the v3–v1
                // diagonal.
                triangles[6 * i] = v3; triangles[6 * i + 1] = v1; triangles[6 * i + 2] = v0;
                triangles[6 * i + 3] = v3; triangles[6 * i + 4] = v2; triangles[6 * i + 5] = v1;

                // Both angles advance by gap, so after m_quality steps the segments cover the full
                // 360°.
                startFacing += gap;
                endFacing += gap;
            }

            m_vertices = vertices;
            m_triangles = triangles;
            m_uv = uv;
        }

        /// <summary>
        /// Builds a sector outline of constant width: an arc band of 10 segments plus two straight
        /// side bands meeting at the apex. paras[0] is half the opening angle in degrees and
        /// paras[1] the outer radius; the geometry is local, with the apex at the origin.
        /// </summary>
        private void DrawNewSectorMesh(Mesh mesh, params float[] paras)
        {
            float halfDeg = paras[0];
            float radius = paras[1];
            int cnt = 10;

            //扇形co边处的点数
            Vector3[] points = new Vector3[cnt + 3];
            // Width of the outline, measured perpendicular to each edge.
            float margin = 0.5f;//边界宽
            // Two vertices (outer, inner) for each of the 11 arc points gives 22; indices 22 and
            // 23 are added for the inner apex and the apex, for 24 in all.
            int verticesCount = 2 * cnt + 2;
            int trianglesCount = 6 * cnt;

            int arcDrawPointCnt = verticesCount + 2;
            // 60 indices for the 10 arc quads plus 12 for the two side quads.
            int traingles = trianglesCount + 12;

            float centerFacing = Mathf.Rad2Deg * this.m_owner.facing;
            float leftFacing = centerFacing - halfDeg;
            float rightFacing = centerFacing + halfDeg;

            // Angular step; for example, halfDeg 45 gives 90 / 10 = 9° per segment.
            float everyDeg = (rightFacing - leftFacing) / cnt;

            float tmp_l = leftFacing;
            float tmp_r = leftFacing + everyDeg;

            Vector3[] arcVertices = new Vector3[arcDrawPointCnt];
            Vector2[] uv = new Vector2[arcDrawPointCnt];
            int[] triangles = new int[traingles];

            Vector3 chartPos = Vector3.zero;
            Vector3 centerFacingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * centerFacing), 0, Mathf.Cos(Mathf.Deg2Rad * centerFacing));
            Vector3 lftFacingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * leftFacing), 0, Mathf.Cos(Mathf.Deg2Rad * leftFacing));
            Vector3 rhtFacingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * rightFacing), 0, Mathf.Cos(Mathf.Deg2Rad * rightFacing));

            // points holds the closed outline: apex at index 0, 11 arc points at 1..11, and the
            // apex again at 12, so every arc point has a neighbour on each side for the bisector
            // step.
            points[0] = chartPos;
            points[cnt + 2] = chartPos;

            for (int i = 1; i < cnt + 2; i++)
            {
                Vector3 tmp_p = new Vector3(Mathf.Sin(Mathf.Deg2Rad * tmp_l), 0, Mathf.Cos(Mathf.Deg2Rad * tmp_l));
                points[i] = chartPos + radius * tmp_p;
                tmp_l += everyDeg;
            }

            // Each inner vertex is pushed along the bisector of its two neighbour directions by
            // margin / sin(half the corner angle), which keeps it margin away from both adjacent
            // edges. Along the arc the corner is near 180°, so the offset is close to 0.5; at the
            // two ends one neighbour is the apex, so the inner vertex also stays 0.5 inside the
            // straight side.
            for (int i = 1; i < cnt + 2; i++)
            {
                Vector3 p0 = points[i - 1], p1 = points[i], p2 = points[i + 1];

                Vector3 v1 = (p0 - p1).normalized;
                Vector3 v2 = (p2 - p1).normalized;
                float cosTheta = Vector3.Dot(v1, v2);
                // Holds half the angle between the neighbour directions, in radians.
                float sinTheta = Mathf.Acos(cosTheta) / 2;

                Vector3 v3 = (v1 + v2) / 2;
                v3 = v3.normalized;

                // Even indices hold outer points and odd indices the matching inner points.
                arcVertices[2 * (i - 1)] = points[i];

                arcVertices[2 * (i - 1) + 1] = points[i] + v3 * (margin / Mathf.Sin(sinTheta));
                uv[2 * (i - 1)] = new Vector2(0.1f, 1.0f);
                uv[2 * (i - 1) + 1] = new Vector2(0.1f, 0.1f);
            }

            // Inner apex: on the centre line at margin / sin(halfDeg), the point that is margin
            // away from both straight sides. Example: halfDeg 30 gives 0.5 / 0.5 = 1 unit from the
            // apex. A halfDeg of 0 makes this divisor zero.
            Vector3 lt_p = chartPos + centerFacingVec * (margin / Mathf.Sin(Mathf.Deg2Rad * halfDeg));

            arcVertices[verticesCount] = lt_p;
            arcVertices[verticesCount + 1] = chartPos;
            uv[verticesCount] = new Vector2(0.1f, 0.1f);
            uv[verticesCount + 1] = new Vector2(0.1f, 1.0f);

            // Arc quad i joins the outer/inner pairs (2i, 2i+1) and (2i+2, 2i+3).
            for (int i = 0; i < cnt; i++)
            {
                triangles[6 * i] = 2 * i;
                triangles[6 * i + 1] = 2 * i + 3;
                triangles[6 * i + 2] = 2 * i + 1;
                triangles[6 * i + 3] = 2 * i;
                triangles[6 * i + 4] = 2 * i + 2;
                triangles[6 * i + 5] = 2 * i + 3;
            }

            // Left side band: apex 23, first outer 0, first inner 1, inner apex 22.
            triangles[trianglesCount] = verticesCount + 1;
            triangles[trianglesCount + 1] = 0;
            triangles[trianglesCount + 2] = 1;

            triangles[trianglesCount + 3] = verticesCount + 1;
            triangles[trianglesCount + 4] = 1;
            triangles[trianglesCount + 5] = verticesCount;

            // Right side band: last outer 20, apex 23, inner apex 22, last inner 21.
            triangles[trianglesCount + 6] = verticesCount - 2;
            triangles[trianglesCount + 7] = verticesCount + 1;
            triangles[trianglesCount + 8] = verticesCount;

            triangles[trianglesCount + 9] = verticesCount - 2;
            triangles[trianglesCount + 10] = verticesCount;
            triangles[trianglesCount + 11] = verticesCount - 1;

            m_vertices = arcVertices;
            m_triangles = triangles;
            m_uv = uv;
        }

        /// <summary>
        /// Builds a rectangular frame 1 unit thick, starting at the owner and running paras[0]
        /// along the facing, with paras[1] as half the width. Eight vertices (four outer corners,
        /// four inset corners) form four edge quads. Example: length 10 and halfWidth 3 give an
        /// outer rectangle 6 wide and 10 long, and an inner one 4 wide spanning 1 to 9 forward. The
        /// inner rectangle stays inside only while halfWidth &gt; 1 and length &gt; 2.
        /// </summary>
        private void DrawRectangleMesh(Mesh mesh, float[] paras)
        {
            float length = paras[0];
            float halfWidth = paras[1];
            m_verticesCount = 8;
            int trianglesCount = 24;

            float lineWidth = 1;
            float facing = Mathf.Rad2Deg * m_owner.facing;
            Vector3 facingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * facing), 0, Mathf.Cos(Mathf.Deg2Rad * facing));
            // Facing minus 90° gives a ground-plane direction perpendicular to the facing; the
            // width spreads along ± this vector.
            float quarterFacing = facing - 90;
            Vector3 vertorialVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * quarterFacing), 0, Mathf.Cos(Mathf.Deg2Rad * quarterFacing));

            Vector3[] vertices = new Vector3[m_verticesCount];
            Vector2[] uv = new Vector2[m_verticesCount];
            int[] triangles = new int[trianglesCount];
            
            //以下数值为顶点下标
            int topVerticalUpRight = 0;
            int topVerticalDownRight = 1;
            int topHorizontalUp = 2;
            int topHorizontalDown = 3;
            int downVerticalUpRight = 4;
            int downVerticalDownRight = 5;
            int downHorizontalUp = 6;
            int downHorizontalDown = 7;
            
            Vector3 origin = Vector3.zero;
            // Outer corners: 0 and 1 beside the owner, 3 and 2 at the far end.
            vertices[topVerticalUpRight] = origin + halfWidth * vertorialVec;
            vertices[topVerticalDownRight] = origin + halfWidth * -vertorialVec;
            vertices[topHorizontalUp] = vertices[topVerticalDownRight] + length * facingVec;
            vertices[topHorizontalDown] = vertices[topVerticalUpRight] + length * facingVec;
            // Inner corners are inset by lineWidth from the near end and from both sides, and
            // shortened by 2 * lineWidth so the far end is inset too.
            vertices[downVerticalUpRight] = origin + lineWidth * facingVec + (halfWidth - lineWidth) * (vertorialVec);
            vertices[downVerticalDownRight] = origin + lineWidth * facingVec + (halfWidth - lineWidth) * -vertorialVec;
            vertices[downHorizontalUp] = vertices[downVerticalUpRight] + (length - 2 * lineWidth) * facingVec;
            vertices[downHorizontalDown] = vertices[downVerticalDownRight] + (length - 2 * lineWidth) * facingVec;

            // Outer corners take v = 1.0 and inner corners v = 0.1, the same convention as the
            // circle.
            uv[topVerticalUpRight] = new Vector2(0.1f, 1.0f);
            uv[topVerticalDownRight] = new Vector2(1.0f, 1.0f);
            uv[topHorizontalUp] = new Vector2(0.1f, 1.0f);
            uv[topHorizontalDown] = new Vector2(1.0f, 1.0f);
            uv[downVerticalUpRight] = new Vector2(0.1f, 0.1f);
            uv[downVerticalDownRight] = new Vector2(1.0f, 0.1f);
            uv[downHorizontalUp] = new Vector2(0.1f, 0.1f);
            uv[downHorizontalDown] = new Vector2(1.0f, 0.1f);

            // Quads in order: near edge (4,1,0 / 4,5,1), side 1–2 (5,2,1 / 5,7,2), far edge (7,3,2
            // / 7,6,3), side 3–0 (6,0,3 / 6,4,0).
            triangles[0] = downVerticalUpRight;
            triangles[1] = topVerticalDownRight;
            triangles[2] = topVerticalUpRight;
            triangles[3] = downVerticalUpRight;
            triangles[4] = downVerticalDownRight;
            triangles[5] = topVerticalDownRight;
            triangles[6] = downVerticalDownRight;
            triangles[7] = topHorizontalUp;
            triangles[8] = topVerticalDownRight;
            triangles[9] = downVerticalDownRight;
            triangles[10] = downHorizontalDown;
            triangles[11] = topHorizontalUp;
            triangles[12] = downHorizontalDown;
            triangles[13] = topHorizontalDown;
            triangles[14] = topHorizontalUp;
            triangles[15] = downHorizontalDown;
            triangles[16] = downHorizontalUp;
            triangles[17] = topHorizontalDown;
            triangles[18] = downHorizontalUp;
            triangles[19] = topVerticalUpRight;
            triangles[20] = topHorizontalDown;
            triangles[21] = downHorizontalUp;
            triangles[22] = downVerticalUpRight;
            triangles[23] = topVerticalUpRight;

            m_vertices = vertices;
            m_triangles = triangles;
            m_uv = uv;
        }

        /// <summary>
        /// Builds a band of 8 quads between radius - 0.8 and radius across centerFacing ± paras[0],
        /// positioned from this transform's world position rather than the origin; paras[1] is the
        /// radius.
        /// </summary>
        private void DrawSectorMesh(Mesh mesh, params float[] paras)
        {
            float degree = paras[0];
            float radius = paras[1];
            float margin = 0.8f;

            int cnt = 8;
            int verticesCount = cnt * 4;
            int trianglesCount = cnt * 6;

            int arcDrawPointCnt = verticesCount + 4;
            int traingles = trianglesCount + 18;

            float centerFacing = Mathf.Rad2Deg * m_owner.facing;
            float leftFacing = centerFacing - degree;
            float rightFacing = centerFacing + degree;

            // paras[0] is a half spread here, so each of the 8 steps covers 2 * degree / 8.
            float everyDeg = (rightFacing - leftFacing) / cnt;

            float tmp_l = leftFacing;
            float tmp_r = leftFacing + everyDeg;

            Vector3[] arcVertices = new Vector3[arcDrawPointCnt];
            Vector2[] uv = new Vector2[arcDrawPointCnt];
            int[] triangles = new int[traingles];

            int lt = 0;
            int lb = 0;
            int rt = 0;
            int rb = 0;
            Vector3 chartPos = transform.position;
            Vector3 centerFacingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * centerFacing), 0, Mathf.Cos(Mathf.Deg2Rad * centerFacing));
            float _margin = margin;
            float mid = _margin;

            Vector3 leftFacingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * leftFacing), 0, Mathf.Cos(Mathf.Deg2Rad * leftFacing));
            Vector3 rightFacingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * rightFacing), 0, Mathf.Cos(Mathf.Deg2Rad * rightFacing));
            for (int i = 0; i < cnt; i++)
            {
                Vector3 tmp_lp = new Vector3(Mathf.Sin(Mathf.Deg2Rad * tmp_l), 0, Mathf.Cos(Mathf.Deg2Rad * tmp_l));
                Vector3 tmp_rp = new Vector3(Mathf.Sin(Mathf.Deg2Rad * tmp_r), 0, Mathf.Cos(Mathf.Deg2Rad * tmp_r));

                lt = 4 * i;
                lb = 4 * i + 1;
                rt = 4 * i + 2;
                rb = 4 * i + 3;
                // Per quad, indices 4i and 4i+1 lie on the inner radius at the step's start and
                // end angles, and 4i+2 and 4i+3 on the outer radius.
                arcVertices[lt] = chartPos + (radius - margin) * tmp_lp;
                arcVertices[lb] = chartPos + (radius - margin) * tmp_rp;
                arcVertices[rt] = chartPos + radius * tmp_lp;
                arcVertices[rb] = chartPos + radius * tmp_rp;

                uv[lt] = new Vector2(0.1f, 0.1f);
                uv[lb] = new Vector2(1.0f, 0.1f);
                uv[rt] = new Vector2(0.1f, 1.0f);
                uv[rb] = new Vector2(1.0f, 1.0f);
                triangles[6 * i] = rt; triangles[6 * i + 1] = lb; triangles[6 * i + 2] = lt;
                triangles[6 * i + 3] = rt; triangles[6 * i + 4] = rb; triangles[6 * i + 5] = lb;
                tmp_l += everyDeg;
                tmp_r += everyDeg;
            }

            // Two extra vertices follow the band: the centre, and a point 0.8 along the facing.
            arcVertices[verticesCount] = chartPos;
            arcVertices[verticesCount + 1] = chartPos + mid * centerFacingVec;
            uv[verticesCount + 1] = new Vector2(0.1f, 0.1f);
            uv[verticesCount] = new Vector2(0.4f, 1.0f);

            triangles[trianglesCount] = 2;
            triangles[trianglesCount + 1] = 1;
            triangles[trianglesCount + 2] = verticesCount + 1;

            triangles[trianglesCount] = 2;
            triangles[trianglesCount + 1] = verticesCount + 1;
            triangles[trianglesCount + 2] = verticesCount;

            m_vertices = arcVertices;
            m_triangles = triangles;
            m_uv = uv;
        }

        /// <summary>
        /// The order matters: GetShapeType fills the shape and parameters from the skill,
        /// CreateMesh needs those and the owner, and CreateField copies the finished mesh onto the
        /// child.
        /// </summary>
        private void Start()
        {
            Mesh mesh = new Mesh();
            GetShapeType();
            CreateMesh(mesh);
            CreateField(mesh);
        }

        /// <summary>
        /// 退出程序时删除静态地面引导材质
        /// </summary>
        void OnApplicationQuit()
        {
            // WarningFieldMat is static and marked DontDestroyOnLoad, so it is released here once
            // rather than with each field.
            if (WarningFieldMat != null)
            {
                DestroyImmediate(WarningFieldMat);
                WarningFieldMat = null;
            }
        }

        /// <summary>
        /// 增减引导特效颜色值（淡至线）
        /// </summary>
        private void Update()
        {
            // 获取场景中地面引导特效材质（用贴图）
            if (m_mat == null)
            {
                // Renderer.material returns the renderer's own material instance; it is fetched on
                // the first Update because the child exists only after Start.
                m_mat = m_field.GetComponent<MeshRenderer>().material;
            }

            // 根据标志增减引导特效颜色值
            if (isAlphaIncrease)
            {
                // Alpha bounces between 0 and 1 in steps of 0.05 per frame, taking 20 frames up
                // and 20 down. It starts at 0 and decreasing, so the first frame clamps to 0 and
                // switches to increasing.
                m_alphaValue += deltaAlphaValue;
                if (m_alphaValue >= 1.0f)
                {
                    m_alphaValue = 1.0f;
                    isAlphaIncrease = false;
                }
            }
            else
            {
                m_alphaValue -= deltaAlphaValue;
                if (m_alphaValue <= 0.0f)
                {
                    m_alphaValue = 0.0f;
                    isAlphaIncrease = true;
                }
            }

            // 设置新的引导特效颜色（用贴图）
            Color color = m_mat.color;
            color.a = m_alphaValue;
            // Alpha goes into the shader's _TintColor property; the RGB comes from the material's
            // main colour, set to white in CreateField.
            m_mat.SetColor("_TintColor", color);

            //修改地形的中心位置
            this.m_field.transform.position = m_owner.transform.position;
            // owner.facing and m_curFacing are in radians; only the change since the last frame is
            // applied, as a yaw around up, because the mesh was already built in the facing read
            // at Start. Example: a facing change from 0 to π/2 rotates the child by 90°.
            float curFacing = m_owner.facing - m_curFacing;
            this.m_field.transform.Rotate(Vector3.up * curFacing * Mathf.Rad2Deg);

            // Stored so that the next frame applies only its own change.
            this.m_curFacing = this.m_owner.facing;
        }

        /// <summary>
        /// 设置有关地形的参数
        /// </summary>
        /// <param name="paras">地形参数</param>
        public void SetParas(params float[] paras)
        {
            // Only effective before Start, and GetShapeType replaces it whenever the skill's
            // search type matches one of its cases.
            this.m_parameters = paras;
        }

        /// <summary>
        /// 销毁地形
        /// </summary>
        public void DestoryField()
        {
            // Destroy is deferred to the end of the frame, so the lines below still run on this
            // instance.
            GameObject.Destroy(this.m_field);
            GameObject.Destroy(this);
            m_skillInfo = null;
            // Clears the boss-skill guide flag on GuideManager.
            Singleton<Guide.GuideManager>.Instance.IsInBossSkillGuide = false;
            m_owner = null;
        }

        private void CreateField(Mesh mesh)
        {
            // Created as a child of the object this component sits on.
            m_field = new GameObject();
            m_field.transform.parent = this.transform;
            m_field.name = "WarningFiled";
            MeshFilter filter = m_field.gameObject.AddComponent<MeshFilter>();
            MeshRenderer myRender = m_field.gameObject.AddComponent<MeshRenderer>();

            // The first field created loads the shared material and marks it DontDestroyOnLoad so
            // it survives scene changes.
            if (WarningFieldMat == null)
            {
                WarningFieldMat = AssetsUtils.ResourcesLoad(matPath, null) as Material;
                GameObject.DontDestroyOnLoad(WarningFieldMat);
            }
            // Per-field copy, tinted white, so Update's _TintColor changes stay on this field.
            Material material = GameObject.Instantiate(WarningFieldMat) as Material;
            material.color = Color.white;
            myRender.material = material;
            // The filter receives a copy of the built mesh, not the Mesh created in Start.
            Mesh newMesh = GameObject.Instantiate(mesh) as Mesh;
            filter.mesh = newMesh;
        }

        private void CreateMesh(Mesh mesh)
        {
            // Seeds the facing baseline so Update's first rotation is zero if the owner has not
            // turned.
            this.m_curFacing = m_owner.facing;
            // Shapes without a case here leave m_vertices, m_triangles and m_uv as they were.
            switch (this.m_shapeType)
            {
                case WarningFieldShape.CircleFrame:
                    DrawCircleMesh(mesh, this.m_parameters);
                    break;
                case WarningFieldShape.CenterCircleFrame:
                    DrawCircleMesh(mesh, this.m_parameters, true);
                    break;
                case WarningFieldShape.RectangleFrame:
                    DrawRectangleMesh(mesh, m_parameters);
                    break;
                case WarningFieldShape.SectorFrame:
                    DrawNewSectorMesh(mesh, m_parameters);
                    break;
            }
            // Vertices are assigned before triangles so that the new indices refer to the new
            // vertex array.
            mesh.vertices = m_vertices;
            mesh.triangles = m_triangles;
            mesh.uv = m_uv;
        }

        /// <summary>
        /// 加地面特效
        /// </summary>
        /// <param name="entity">怪物实体</param>
        /// <param name="skillInfo">技能信息</param>
        public static void AddWarningField(PelroTo.Entity entity, SkillProtoClient skillInfo)
        {
            // Only Monster entities whose skill is AOEType.Aoe get a field.
            Monster monster = entity as Monster;
            if (monster != null && skillInfo != null && skillInfo.m_isAoe == AOEType.Aoe)
            {
                BossWarningField warningField = entity.gameObject.GetComponent<BossWarningField>();
                // An existing component is reused and keeps its original owner and skill info.
                if (warningField == null)
                {
                    // AddComponent does not run Start at once, so the Owner and m_skillInfo set on
                    // the next lines are in place when Start builds the mesh.
                    warningField = entity.gameObject.AddComponent<BossWarningField>();
                    warningField.Owner = entity;
                    warningField.m_skillInfo = skillInfo;
                }

                //场景中地面引导特效的数量小于3时生成
                if (AoeGuideCount < BossWarningField.MaxGuideCount)
                {
                    // AoeGuideCount is static, so the MaxGuideCount limit counts shows across all
                    // fields; it rises only when GenShowOneModel returns a model.
                    NewMission.ShowOneModel vModel = NewMission.MissionManager.Instance.MissUI.GenShowOneModel(AoeGuideShowOneId);
                    if (vModel != null)
                    {
                        NewMission.NpcShowOnePanel aoePanel = Singleton<SinglePanelMgr>.Instance.NPCShowOnePanel;
                        aoePanel.Model = vModel;
                        //场景中地面引导特效的数量增加一个
                        AoeGuideCount++;
                    }
                }
            }
        }

        /// <summary>
        /// 去除地面特效
        /// </summary>
        /// <param name="entity">怪物阿实体</param>
        public static void DeleteWarningField(PelroTo.Entity entity)
        {
            Monster monster = entity as Monster;
            if (monster != null)
            {
                // GetComponentInChildren also checks the entity's own object, which is where
                // AddWarningField attaches the component.
                BossWarningField warningField = entity.gameObject.GetComponentInChildren<BossWarningField>();
                if (warningField != null)
                {
                    warningField.DestoryField();
                }

                //关闭引导显示
                NewMission.NpcShowOnePanel npcPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<NewMission.NpcShowOnePanel>();
                // Closes the panel only when it is showing the AOE guide model, so other show-one
                // panels stay open.
                if(npcPanel != null && npcPanel.Model.m_groupId == AoeGuideShowOneId)
                {
                    npcPanel.CloseShowOnePanel();
                }
            }
        }

        /// <summary>
        /// 根据技能类型选择地图类型
        /// </summary>
        private void GetShapeType()
        {
            // With no skill info, the shape and parameters keep their earlier values.
            if (m_skillInfo != null)
            {
                //面向方向前方的圆 半径 = 技能AOE半径
                if (m_skillInfo.m_targetSearchType == TargetSearchType.EnemyCircleAOE)
                {
                    m_shapeType = WarningFieldShape.CircleFrame;
                    m_parameters = new float[1] { m_skillInfo.m_aoeRange };
                }

                //以自身为中心的圆
                else if (m_skillInfo.m_targetSearchType == TargetSearchType.SelfPosEnemy)
                {
                    m_shapeType = WarningFieldShape.CenterCircleFrame;
                    m_parameters = new float[1] { m_skillInfo.m_aoeRange };
                }


                //以自身为中心，面向方向的矩形
                else if (m_skillInfo.m_targetSearchType == TargetSearchType.EnemyLineRectangleAOE
                    || m_skillInfo.m_targetSearchType == TargetSearchType.EnemyRectangleAOE)
                {
                    m_shapeType = WarningFieldShape.RectangleFrame;
                    // The rectangle length is m_range + m_aoeRange; the second value, m_aoeAngle,
                    // is what DrawRectangleMesh uses as the half width.
                    m_parameters = new float[2] { m_skillInfo.m_range + m_skillInfo.m_aoeRange, m_skillInfo.m_aoeAngle };
                }

                else if (m_skillInfo.m_targetSearchType == TargetSearchType.EnemyLineSectorAOE
                    || m_skillInfo.m_targetSearchType == TargetSearchType.EnemySectorAOE)
                {
                    m_shapeType = WarningFieldShape.SectorFrame;
                    // Sector parameters are half the opening angle and the outer radius. Example:
                    // aoeAngle 90, m_range 2 and m_aoeRange 3 give [45, 5].
                    m_parameters = new float[2] { m_skillInfo.m_aoeAngle / 2, m_skillInfo.m_range + m_skillInfo.m_aoeRange };
                }
            }
        }
    }
}
