namespace MapElement
{
    using Database;
    using UnityEngine;
    using PelroTo;

    [ExecuteInEditMode]
    [AddComponentMenu("GameMapEditer/MapObject/UseableObjStub")]
    public class UseableObjStub : SceneObject
    {
        /// <summary>
        /// Looks up the database record for m_id; returns false when no record exists, otherwise
        /// the result of loading "Prefab/object/" followed by the record's animation value.
        /// </summary>
        public bool LoadModel()
        {
            Database.Object obj = Database.Object.Get(this.m_id);
            if (obj == null)
            {
                return false;
            }
            return base.LoadPrefab("Prefab/object/" + obj.animation);
        }

        private void Start()
        {
            if (!Application.isPlaying)
            {
                ObjectSerializer serializer = base.gameObject.GetComponent<ObjectSerializer>();
                if (serializer == null)
                {
                    serializer = base.gameObject.AddComponent<ObjectSerializer>();
                }
                this.LoadModel();
            }
        }

        private void OnDrawGizmos()
        {
            if (!m_debugDraw)
            {
                return;
            }
            if (Application.isPlaying)
            {
                return;
            }
            // The placeholder appears only while the object has no children.
            if (base.transform.childCount == 0)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(base.transform.position, 0.5f);
            }
        }
    }
}
