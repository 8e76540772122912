/*
 * Edit-mode placeholder for a monster in the map editor. Outside play mode, Start makes sure an
 * ObjectSerializer is attached and shows the monster's prefab as a child. Before the binary write,
 * Serialize copies the monster's database name into m_name.
 */
using Database;
using System.IO;
using UnityEngine;

namespace MapElement
{
  [AddComponentMenu("GameMapEditer/MapObject/MonsterStub")]
  [ExecuteInEditMode]
  public class MonsterStub : SceneObject
  {
    Transform m_instance = null;

    void Start()
    {
      // This runs only in the editor. The ObjectSerializer is needed because SerializeGameObject
      // skips any object that does not carry one.
      if (!Application.isPlaying)
      {
        ObjectSerializer t = gameObject.GetComponent<ObjectSerializer>();
        if (t == null)
        {
          t = gameObject.AddComponent<ObjectSerializer>();
        }
        LoadModel();
      }
    }

    public bool LoadModel()
    {
      Database.Monster monster = Database.Monster.Get(m_id);
      if (monster != null)
      {
        return LoadPrefab("Prefab/role/monster/m_" + monster.Animation);
      }
      return false;
    }

    public void BindInstance(Transform instance)
    {
      m_instance = instance;
    }

    public override void Serialize(BinaryWriter w)
    {
      Database.Monster monster = Database.Monster.Get(m_id);
      if(monster != null)
      {
        m_name = monster.Name;
      }
      base.Serialize(w);
    }

    void OnDrawGizmos()
    {
      if (!m_debugDraw || Application.isPlaying)
        return;

      // No children means no model was loaded, so a green sphere marks the spot instead.
      if (transform.childCount == 0)
      {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 0.5f);
      }
    }
  }
}
