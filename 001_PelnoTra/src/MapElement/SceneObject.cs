/*
 * Defines trigger-volume wrappers around box and sphere colliders, a few inspector attributes, and
 * SceneObject, the base of map objects. SceneObject holds the owning scene, a name and an id, and
 * it instantiates a model prefab as its only child. It writes and reads its pose, name and id in a
 * fixed binary layout, which SaveData extends with the debug-draw flag.
 */
using System;
using System.IO;
using Common;
using Network.Messages;
using UnityEngine;
using PelroTo;
namespace MapElement
{
  [System.Serializable]
  public abstract class TriggerVolume
  {
    /// <summary>
    /// VolumeType lets callers tell which subclass they hold without a type check.
    /// </summary>
    public enum VolumeType
    {
      None,
      Box,
      Sphere
    }
    public TriggerVolume.VolumeType m_volumeType;
    public TriggerVolume(VolumeType type)
    {
      m_volumeType = type;
    }

    public VolumeType volumeType
    {
      get { return m_volumeType; }
    }

    public abstract bool Intersect(Vector3 point);
    public abstract bool Intersect(Bounds bounds);
    public abstract Collider GetCollider();

    public virtual void DrawGizmos(Transform transform) { }
  }

  [System.Serializable]
  public class TriggerBox : TriggerVolume
  {
    private BoxCollider m_collider;

    public TriggerBox(BoxCollider collider)
      :base(VolumeType.Box)
    {
      m_collider = collider;
    }

    public Bounds bounds
    {
      get { return m_collider.bounds; }
    }

    override public Collider GetCollider()
    {
      return m_collider;
    }

    override public bool Intersect(Vector3 point)
    {
      // The test is inclusive, so a point exactly on a face counts as inside. bounds is the
      // collider's world-space box.
      var bounds = this.bounds;
      if (point.x < bounds.min.x) return false;
      if (point.y < bounds.min.y) return false;
      if (point.z < bounds.min.z) return false;
      if (point.x > bounds.max.x) return false;
      if (point.y > bounds.max.y) return false;
      if (point.z > bounds.max.z) return false;
      return true;
    }

    override public bool Intersect(Bounds bounds)
    {
      return this.bounds.Intersects(bounds);
    }

    public override void DrawGizmos(Transform transform)
    {
      if (m_collider != null)
      {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireCube(transform.TransformPoint(m_collider.center), m_collider.size);
      }
    }
  }

  [System.Serializable]
  public class TriggerSphere : TriggerVolume
  {
    private SphereCollider m_collider;

    public TriggerSphere(SphereCollider collider)
      : base(VolumeType.Sphere)
    {
      m_collider = collider;
    }

    public Vector3 center
    {
      get { return m_collider.center; }
    }

    public float radius
    {
      get { return m_collider.radius; }
    }

    override public Collider GetCollider()
    {
      return m_collider;
    }

    override public bool Intersect(Vector3 point)
    {
      // The center is moved to world space through the collider's transform, but the radius is
      // used unscaled. Comparing squared lengths avoids a square root.
      var sqrDistance = (point - m_collider.transform.TransformPoint(center)).sqrMagnitude;
      return sqrDistance <= radius * radius;
    }

    override public bool Intersect(Bounds bounds)
    {
      // Approximates sphere-box overlap by scaling the direction from box center to sphere center
      // so its largest component is 1, then by the extents, giving a point on the box surface.
      // Example: extents (1,1,1), diff (3,0,0) and radius 2 give distance 3 and a surface length
      // of 1, and 3 <= 2+1 is true.
      var diff = m_collider.transform.TransformPoint(center) - bounds.center;
      var distance = diff.magnitude;

      // Coincident centers count as overlapping, which also avoids normalizing a zero vector.
      if (distance <= Mathf.Epsilon)
        return true;

      diff.Normalize();

      var absDiff = new Vector3(Mathf.Abs(diff.x), Mathf.Abs(diff.y), Mathf.Abs(diff.z));
      if (absDiff.x >= absDiff.y && absDiff.x >= absDiff.z)
      {
        diff /= absDiff.x;
      }
      else if (absDiff.y >= absDiff.x && absDiff.y >= absDiff.z)
      {
        diff /= absDiff.y;
      }
      else
      {
        diff /= absDiff.z;
      }

      var extents = bounds.extents;

      diff.x *= extents.x;
      diff.y *= extents.y;
      diff.z *= extents.z;

      return distance <= radius + diff.magnitude;
    }

    public override void DrawGizmos(Transform transform)
    {
      if (m_collider != null)
      {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.TransformPoint(m_collider.center), m_collider.radius);
      }
    }
  }

  /// <summary>
  /// A Unity PropertyAttribute that only stores the index passed in.
  /// </summary>
  public class TriggerBehaviorMessageIdAttribute : PropertyAttribute
  {
    public int index;
    public TriggerBehaviorMessageIdAttribute(int _index)
    {
      index = _index;
    }
  }

  public class TriggerBehaviorMessageFromatAttribute : PropertyAttribute
  {
    public int index;
    public TriggerBehaviorMessageFromatAttribute(int _index)
    {
      index = _index;
    }
  }

  /// <summary>
  /// Stores the triggerIn flag, which is true when not given.
  /// </summary>
  public class TriggerMessageIdAttribute : PropertyAttribute
  {
    public bool triggerIn = true;
    public TriggerMessageIdAttribute(bool _triggerIn = true)
    {
      triggerIn = _triggerIn;
    }
  }

  public class TriggerMessageFormatAttribute : PropertyAttribute
  {
    public bool triggerIn = true;
    public TriggerMessageFormatAttribute(bool _triggerIn = true)
    {
      triggerIn = _triggerIn;
    }
  }

  [Serializable]
  public abstract class SceneObject : MonoBehaviour
  {
    protected BaseScene m_scene = null;

    public bool m_debugDraw = true;
    public string m_name = string.Empty;
    public int m_id = -1;

    public BaseScene scene
    {
      get { return m_scene; }
    }

    /// <summary>
    /// Only the first call sets the scene and runs OnInitilaize; later calls are ignored.
    /// </summary>
    public void Initlaize(BaseScene _scene)
    {
      if (m_scene == null)
      {
        m_scene = _scene;

        OnInitilaize();
      }
    }

    /// <summary>
    /// OnUninitialize runs even if Initlaize was never called, so overrides must cope with a null
    /// scene.
    /// </summary>
    protected void OnDestroy()
    {
      OnUninitialize();

      m_scene = null;
    }



    protected virtual void OnUninitialize()
    {
    }

    protected virtual void OnInitilaize()
    {
    }

    public bool LoadPrefab(string path)
    {
      bool result = false;

      // Returns false without loading when the path or m_name is empty. A missing prefab is logged
      // and leaves the current children in place.
      if (path.Length == 0 || m_name.Length == 0)
        return result;

      var prefab = AssetsUtils.ResourcesLoad(path) as GameObject;
      if (prefab == null)
      {
        ULogFile.sharedInstance.LogError("Prefab not found: " + path);
      }
      else
      {
        // Children are destroyed from the last index down because each removal shifts the later
        // indices. DestroyImmediate is used because Destroy is not allowed in edit mode.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
          UnityEngine.Object.DestroyImmediate(transform.GetChild(i).gameObject);
        }

        transform.DetachChildren();

        // The new model is placed at the parent's origin with no local rotation.
        GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
        instance.transform.parent = transform;
        instance.transform.localPosition = Vector3.zero;
        instance.transform.localRotation = Quaternion.identity;
        result = true;
      }

      return result;
    }

    public void AdjustPosOnTerrain(MonoBehaviour aObject)
    {
      float h = 0f;
      var pos = aObject.transform.position;
      // The position is unchanged when no terrain height is found; otherwise the object is set
      // 0.01 above the terrain.
      if (BaseScene.GetHeightOnTerrain(pos.x, aObject.transform.position.z, out h))
      {
        h += 0.01f;
        aObject.transform.position = new Vector3(aObject.transform.position.x, h, aObject.transform.position.z);
      }
    }

    public virtual void Serialize(BinaryWriter w)
    {
      // The layout is position, rotation axis, angle, name at fixed size 32, then id, and
      // Deserialize reads the same order.
      MessageSerializer.Write_Vector3(w, transform.position);
      Vector3 axis;
      float angle;
      transform.rotation.ToAngleAxis(out angle, out axis);
      // 负方向，角度不能大于360
      if(axis.y < 0)
      {
        // Flipping both axis and angle describes the same rotation; 90 degrees about (0,-1,0)
        // becomes 270 about (0,1,0). The result is also written back to the transform.
        axis = axis * -1;
        angle = 360-angle;
        transform.rotation = Quaternion.AngleAxis(angle, axis);
      }
      MessageSerializer.Write_Vector3(w, axis);
      MessageSerializer.Write_Single(w, angle);
      MessageSerializer.Write_StringFixSize(w, m_name, (ushort)32);
      MessageSerializer.Write_Int32(w, m_id);
    }

    public virtual void Deserialize(BinaryReader r)
    {
      transform.position = MessageSerializer.Read_Vector3(r);
      Vector3 axis = MessageSerializer.Read_Vector3(r);
      float angle = MessageSerializer.Read_Single(r);
      transform.rotation = Quaternion.AngleAxis(angle, axis);
      m_name = MessageSerializer.Read_StringFixSize(r, (ushort)32);
      m_id = MessageSerializer.Read_Int32(r);
    }

    public virtual void SaveData(BinaryWriter w)
    {
      // The debug flag follows the Serialize block, so LoadData must call Deserialize first.
      Serialize(w);
      MessageSerializer.Write_Boolean(w, m_debugDraw);
    }

    public virtual void LoadData(BinaryReader r)
    {
      Deserialize(r);
      m_debugDraw = MessageSerializer.Read_Boolean(r);
    }
  }
}
