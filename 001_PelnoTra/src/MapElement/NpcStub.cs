/*
 * Edit-mode placeholder for an NPC that reads the Npc table. The model path uses npc.model, and
 * Serialize stores npc.refname as the name.
 */
using Database;
using System.IO;
using UnityEngine;

namespace MapElement
{
  [AddComponentMenu("GameMapEditer/MapObject/NpcStub")]
  [ExecuteInEditMode]
  public class NpcStub : SceneObject
  {
    /// <summary>
    /// LoadPrefab returns false while m_name is empty, so a newly placed stub shows no model until
    /// a name is set, for example by Serialize.
    /// </summary>
    public bool LoadModel()
    {
      Npc npc = Npc.Get(m_id);
      if (npc != null)
      {
        string prefabPath = "Prefab/role/npc/n_" + npc.model;
        return LoadPrefab(prefabPath);
      }
      return false;
    }
    
    void Start()
    {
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

    void OnDrawGizmos()
    {
      if (!m_debugDraw || Application.isPlaying)
        return;

      if (transform.childCount == 0)
      {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 0.5f);
      }
    }

    public override void Serialize(BinaryWriter w)
    {
      // The name is refreshed from the database on every write, so the saved name matches the
      // record for m_id.
      Npc npc = Npc.Get(m_id);
      if (npc != null)
      {
        m_name = npc.refname;
      }
      base.Serialize(w);

    }
  }
}
