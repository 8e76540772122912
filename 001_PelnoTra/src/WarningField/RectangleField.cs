/*
 * Draws a flat rectangle with the built-in Diffuse shader, starting at the owner and extending
 * forward, and keeps it on the owner's position and yaw each frame. Start builds the mesh once
 * through CalculateField and gives a copy to a child object. Update then applies only the change
 * in facing since the last frame, so m_owner must be set before Start.
 */
using UnityEngine;

namespace WarningField
{
    public class RectangleField : MonoBehaviour
    {
        private const int verticesCount = 4;
        private const int trianglesCount = 6;
        private Material m_material;

        private GameObject m_rectangle;

        public PelroTo.Entity m_owner;
        public float m_curFacing;

        public float m_halfWidth = 2.0f;

        public float m_high = 2.0f;

        void Start()
        {
            Mesh mesh = new Mesh();
            // Placeholder arrays of 4 zero vertices and 6 zero indices, which are valid, so
            // normals and UVs of matching length can be assigned before CalculateField writes the
            // real data.
            mesh.vertices = new Vector3[verticesCount];
            mesh.triangles = new int[trianglesCount];

            // Each field creates its own material from the Diffuse shader.
            m_material = new Material(Shader.Find("Diffuse"));
            Vector3[] normals = new Vector3[verticesCount];
            Vector2[] uv = new Vector2[verticesCount];

            for (int i = 0; i < normals.Length; i++)
                normals[i] = new Vector3(0, 1, 0);

            mesh.uv = uv;
            mesh.normals = normals;

            CalculateField(mesh);

            m_rectangle = new GameObject();
            m_rectangle.transform.parent = this.transform;
            m_rectangle.name = "WarningFiled";
            MeshFilter filter = m_rectangle.gameObject.AddComponent<MeshFilter>();
            MeshRenderer myRender = m_rectangle.gameObject.AddComponent<MeshRenderer>();
            myRender.material = m_material;
            // The child's filter gets a copy of the built mesh.
            filter.mesh = GameObject.Instantiate(mesh) as Mesh;
        }

        void Update()
        {
            this.m_rectangle.transform.position = this.m_owner.transform.position;
            // Facing is in radians; only the change since the last frame is turned into degrees
            // and applied.
            float curFacing = this.m_owner.facing - this.m_curFacing;
            this.m_rectangle.transform.Rotate(Vector3.up * curFacing * Mathf.Rad2Deg);
            this.m_curFacing = this.m_owner.facing;
        }

        private void CalculateField(Mesh mesh)
        {
            float facing = Mathf.Rad2Deg * this.m_owner.facing;
            m_curFacing = this.m_owner.facing;
            Vector3[] vertices = new Vector3[verticesCount];
            Vector2[] uv = new Vector2[verticesCount];

            //将角度值转换为平面对应的坐标
            float quarterFacing = facing - 90;
            // Facing minus 90° gives the ground-plane direction perpendicular to the facing.
            Vector3 vertorialVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * quarterFacing), 0, Mathf.Cos(Mathf.Deg2Rad * quarterFacing));
            Vector3 facingVec = new Vector3(Mathf.Sin(Mathf.Deg2Rad * facing), 0, Mathf.Cos(Mathf.Deg2Rad * facing));

            int xu = 0;
            int xd = 1;
            int yu = 2;
            int yd = 3;

            // Corners 0 and 1 lie at ± m_halfWidth beside the owner, and 2 and 3 lie m_high
            // further along the facing; the defaults give a 4 by 2 rectangle.
            vertices[xu] = -vertorialVec * m_halfWidth;
            vertices[xd] = vertorialVec * m_halfWidth;
            vertices[yu] = vertices[0] + facingVec * m_high;
            vertices[yd] = vertices[1] + facingVec * m_high;

            uv[xu] = new Vector2(0.1f, 0.1f);
            uv[xd] = new Vector2(1.0f, 0.1f);
            uv[yu] = new Vector2(0.1f, 1.0f);
            uv[yd] = new Vector2(1.0f, 1.0f);

            int[] triangles = new int[trianglesCount];
            // Triangles (0,1,2) and (2,1,3) share the 1–2 diagonal.
            triangles[0] = xu;
            triangles[1] = xd;
            triangles[2] = yu;
            triangles[3] = yu;
            triangles[4] = xd;
            triangles[5] = yd;


            mesh.vertices = vertices;
            mesh.triangles = triangles;
            mesh.uv = uv;
        }
    }

}
