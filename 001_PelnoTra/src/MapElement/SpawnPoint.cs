/*
 * Marks a spawn location in the map editor: outside play mode, enabling it attaches an
 * ObjectSerializer if the object has none. When m_debugDraw is set, it draws a magenta sphere of
 * radius 0.2 at its position.
 */
namespace MapElement
{
    using UnityEngine;
    using PelroTo;

    [ExecuteInEditMode]
    [AddComponentMenu("GameMapEditer/MapObject/SpawnPoint")]
    public class SpawnPoint : SceneObject
    {
        private void OnEnable()
        {
            if (!Application.isPlaying)
            {
                ObjectSerializer serializer = base.gameObject.GetComponent<ObjectSerializer>();
                if (serializer == null)
                {
                    serializer = base.gameObject.AddComponent<ObjectSerializer>();
                }
            }
        }

        private void OnDrawGizmos()
        {
            if (!this.m_debugDraw)
            {
                return;
            }
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(base.transform.position, 0.2f);
        }
    }
}
