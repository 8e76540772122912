/*
 * Snaps its object to the terrain every frame, in the editor as well, at m_offset above the height
 * BaseScene reports at the object's x and z.
 */
using UnityEngine;

namespace PelroTo
{
    [ExecuteInEditMode]
    public class EntityPositionFixer : MonoBehaviour
    {
        public float m_offset;

        void Awake()
        {
        }

        void OnDestroy()
        {
        }

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            _Update();
        }

        void _Update()
        {
            Vector3 pos = transform.position;
            float height;
            // When no height is found at this x/z, the position is left unchanged.
            if (BaseScene.GetHeightOnTerrain(pos.x, pos.z, out height))
            {
                height += m_offset;
                transform.position = new Vector3(pos.x, height, pos.z);
            }
        }
    }
}
