/*
 * Draws an annular sector with the Diffuse shader: quality quads between dist_min and dist_max,
 * spreading angle_fov degrees to each side of the owner's facing. Start creates the mesh and a
 * child object whose filter holds that same mesh instance, so the vertices Update rewrites every
 * frame appear directly. m_owner must be set before the first Update, and DestorySector removes
 * both the child and this component.
 */
using UnityEngine;

namespace WarningField
{
    /// <summary>
    /// 扇形地形
    /// </summary>
    public class SectorField : MonoBehaviour
    {
        private Mesh m_mesh;
        public Material m_material;

        public PelroTo.Entity m_owner;

        /// <summary>
        /// 36 segments over a total of 80°, about 2.2° each, spanning distances 1 to 4.
        /// </summary>
        private int quality = 36;
        private float angle_fov = 40;
        private float dist_min = 1;
        private float dist_max = 4;

        private GameObject m_test;

        void Start()
        {
            m_mesh = new Mesh();
            // Sized for 4 vertices and 6 indices per segment; Update writes arrays of the same
            // sizes.
            m_mesh.vertices = new Vector3[4 * quality];
            m_mesh.triangles = new int[6 * quality];

            Vector3[] normals = new Vector3[4 * quality];
            Vector2[] uv = new Vector2[4 * quality];

            for (int i = 0; i < uv.Length; i++)
                uv[i] = new Vector2(0, 0);

            for (int i = 0; i < normals.Length; i++)
                normals[i] = new Vector3(0, 1, 0);

            m_mesh.uv = uv;
            m_mesh.normals = normals;

            m_material = new Material(Shader.Find("Diffuse"));

            m_test = new GameObject();
            m_test.transform.parent = this.transform;
            m_test.name = "WarningFiled";
            MeshFilter filter = m_test.gameObject.AddComponent<MeshFilter>();
            MeshRenderer myRender = m_test.gameObject.AddComponent<MeshRenderer>();
            myRender.material = m_material;
            // The mesh is shared with the filter, not copied, so later writes to m_mesh reach the
            // renderer.
            filter.mesh = m_mesh;
        }

        public void DestorySector()
        {
            GameObject.Destroy(m_test);
            // Destroy is deferred to the end of the frame.
            GameObject.Destroy(this);
        }

        void Update()
        {
            // All vertices are rebuilt each frame in world space from this transform, then converted
            // into the child's local space.
            float facing = Mathf.Rad2Deg * this.m_owner.facing;
            // angle_fov is a half-angle: facing 0 spans -40° to +40°.
            float leftFacing = facing - angle_fov;
            float rightFacing = facing + angle_fov;

            float seg = (rightFacing - leftFacing) / quality;

            float from_facing = leftFacing;
            float end_facing = leftFacing + seg;

            Vector3 p1, p2, p3, p4 = Vector3.zero;

            Vector3[] vertices = new Vector3[4 * quality];
            int[] tris = new int[6 * quality];

            for (int i = 0; i < quality; i++)
            {
                Vector3 v1 = new Vector3(Mathf.Sin(Mathf.Deg2Rad * from_facing), 0, Mathf.Cos(Mathf.Deg2Rad * from_facing));
                Vector3 v2 = new Vector3(Mathf.Sin(Mathf.Deg2Rad * end_facing), 0, Mathf.Cos(Mathf.Deg2Rad * end_facing));

                p1 = m_test.transform.InverseTransformPoint(this.transform.position + v1 * dist_min);
                p2 = m_test.transform.InverseTransformPoint(this.transform.position + v1 * dist_max);
                p3 = m_test.transform.InverseTransformPoint(this.transform.position + v2 * dist_min);
                p4 = m_test.transform.InverseTransformPoint(this.transform.position + v2 * dist_max);

                int index0 = 4 * i;
                int index1 = 4 * i + 1;
                int index2 = 4 * i + 2;
                int index3 = 4 * i + 3;


                // Per-quad order is inner start, outer start, outer end, inner end, so the
                // triangles (0,1,2) and (2,3,0) cover the quad.
                vertices[index0] = p1;
                vertices[index1] = p2;
                vertices[index2] = p4;
                vertices[index3] = p3;
                tris[6 * i] = index0; tris[6 * i + 1] = index1; tris[6 * i + 2] = index2;
                tris[6 * i + 3] = index2; tris[6 * i + 4] = index3; tris[6 * i + 5] = index0;

                from_facing += seg;
                end_facing += seg;
            }

            // Vertices are assigned before triangles so that the indices refer to the new vertex
            // array.
            m_mesh.vertices = vertices;
            m_mesh.triangles = tris;
        }

    }
}
