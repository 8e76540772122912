/*
 * Places a collectable object on the map from its database record. The record found by m_id
 * supplies the prefab path under Prefab/object/, and its name is stored when serializing. In the
 * editor only, Start adds an ObjectSerializer if missing and loads the model. A green gizmo sphere
 * marks stubs that have no child objects, which includes stubs whose model has not loaded.
 */
using UnityEngine;
using System.IO;
using Network.Messages;
using Database;

namespace MapElement
{
    [AddComponentMenu("GameMapEditer/MapObject/CollectionStub")]
    [ExecuteInEditMode]
    public class CollectionStub : SceneObject
    {
        public bool LoadModel()
        {
            var loader = Database.Object.Get(m_id);
            if (loader == null)
            {
                // With no record for m_id, nothing is loaded and false is returned.
                return false;
            }
            
            return LoadPrefab("Prefab/object/" + loader.animation);
        }  

        void Start()
        {
            if(Application.isPlaying == false)
            {
                ObjectSerializer comp = this.gameObject.GetComponent<ObjectSerializer>();
                if(comp == null)
                {
                    comp = this.gameObject.AddComponent<ObjectSerializer>();
                }

				LoadModel ();
            }
        }

        public override void Serialize(BinaryWriter w)
        {
            var loader = Database.Object.Get(m_id);

            if (loader != null)
            {
                m_name = loader.name;
            }
            base.Serialize(w);
        }

        void OnDrawGizmos()
        {
            if (!m_debugDraw || Application.isPlaying)
            {
                return;
            }

            if (this.transform.childCount == 0)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawSphere(transform.position, 0.5f);
            }
        }
    }
}
