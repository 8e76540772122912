/*
 * Draws a flat circular warning area on the XZ plane in front of an owning entity. Start builds an
 * empty mesh, a Diffuse material and a child object whose MeshRenderer is disabled. Every Update
 * rebuilds the mesh as a fan of quality triangles in world space and draws it with
 * Graphics.DrawMesh. The circle's center sits m_radius ahead of the object along the owner's
 * facing, so its edge touches the object's position.
 */
using UnityEngine;

namespace WarningField
{
    public class CircleField : MonoBehaviour
    {
        ///圆的角度
        private const float CircleDeg = 360f;
        /// <summary>
        /// Number of fan slices; the mesh arrays in Start are sized 3 * quality, one unshared
        /// vertex per triangle corner.
        /// </summary>
        public int quality = 36;
        public float m_radius = 2.0f;
        private Mesh m_mesh;
        private Material m_material;
        private GameObject m_circle;
        public PelroTo.Entity m_owner;

        void Start()
        {
            
            m_mesh = new Mesh();
            m_mesh.vertices = new Vector3[3 * quality];
            m_mesh.triangles = new int[3 * quality];
            m_material = new Material(Shader.Find("Diffuse"));

            Vector3[] normals = new Vector3[3 * quality];
            for (int i = 0; i < normals.Length; i++)
            {
                normals[i] = new Vector3(0, 1, 0);
            }

            Vector2[] uv = new Vector2[3 * quality];
            for (int i = 0; i < uv.Length; i++)
            {
                uv[i] = new Vector2(0, 0);
            }

            m_mesh.uv = uv;
            m_mesh.normals = normals;
            m_circle = new GameObject();
            m_circle.transform.parent = transform;
            m_circle.name = "WarningFiled";

            MeshFilter m_meshfilter = m_circle.gameObject.AddComponent<MeshFilter>();
            MeshRenderer m_meshrender = m_circle.gameObject.AddComponent<MeshRenderer>();
            m_meshrender.material = m_material;
            // The child's renderer stays off, because the visible circle comes from
            // Graphics.DrawMesh in Update.
            m_meshrender.enabled = false;
            m_meshfilter.mesh = m_mesh;
        }

        void Update()
        {
            // m_owner.facing is converted from radians to degrees, and m_owner must be set before
            // Update runs.
            float h = Mathf.Rad2Deg * (m_owner.facing);
            // Angle of each slice, e.g. 360 / 36 = 10 degrees.
            float disperseDEG = CircleDeg / quality;

            // 计算起始位置的点
            float deg1 = h;
            float deg2 = h + disperseDEG;

            Vector3[] vertices = new Vector3[3 * quality];
            int[] triangles = new int[3 * quality];

            // Sine gives x and cosine gives z, so 0 degrees points along +z.
            Vector3 facing = new Vector3( Mathf.Sin(Mathf.Deg2Rad * h), 0, Mathf.Cos(Mathf.Deg2Rad * h));
            Vector3 offset = facing * m_radius;
            for (int i = 0; i < quality; i++)
            {
          
                // 角度转换为弧度  
                Vector3 pointOfDeg1 = new Vector3(Mathf.Sin(Mathf.Deg2Rad * deg1), 0, Mathf.Cos(Mathf.Deg2Rad * deg1));
                Vector3 pointOfDeg2 = new Vector3(Mathf.Sin(Mathf.Deg2Rad * deg2), 0, Mathf.Cos(Mathf.Deg2Rad * deg2));
                int triangle0 = i * 3;
                int triangle1 = i * 3 + 1;
                int triangle2 = i * 3 + 2;

                // Positions are in world space because DrawMesh is called with a zero position and
                // identity rotation.
                vertices[triangle0] = transform.position + offset;
                vertices[triangle1] = transform.position + pointOfDeg1 * m_radius + offset ;
                vertices[triangle2] = transform.position + pointOfDeg2 * m_radius + offset;

                triangles[3 * i] = triangle0;
                triangles[3 * i + 1] = triangle1;
                triangles[3 * i + 2] = triangle2;

                deg1 += disperseDEG;
                deg2 += disperseDEG;
            }

            m_mesh.vertices = vertices;
            m_mesh.triangles = triangles;
            Graphics.DrawMesh(m_mesh , Vector3.zero , Quaternion.identity , m_material ,0  );
            // Moves the hidden child to the owner; the drawing itself does not depend on it.
            m_circle.transform.position = m_owner.transform.position;

        }
    }
}
