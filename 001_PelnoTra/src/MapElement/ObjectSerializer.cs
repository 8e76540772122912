/*
 * Saves a GameObject tree to XML and rebuilds it. SerializeTree walks the objects that carry an
 * ObjectSerializer and writes each as an Object element; its children are its component elements
 * followed by its child objects. Transforms and BoxColliders are written as comma-separated value
 * strings. Other components have their public instance fields written recursively by Serialize,
 * which tags every node with a DataType name and the value's assembly-qualified type.
 * DeserializeTree parses the file, and DeserializeGameObject recreates the objects and adds
 * components by type name. Field nodes go to Deserialize, which rebuilds values from those
 * attributes.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Globalization;
using Mono.Xml;
using UnityEngine;


namespace MapElement
{

  [ExecuteInEditMode]
  public class ObjectSerializer : MonoBehaviour
  {

    /// <summary>
    /// Member names are written as the type attribute and read back with Enum.Parse, so renaming
    /// one breaks files already saved.
    /// </summary>
    enum DataType
    {
      Object,
      Component,
      Transform,
      BoxCollider,
      Atom,
      Enum,
      String,
      DateTime,
      Decimal,
      NonAton,    //非原子类型
      Array,
      List,
      Dictionary,
      LinkedList,
    }

    public static void SerializeTree(GameObject aRoot, string aPath)
    {
      // Logs and returns on a null root or an empty path before anything is built.
      if (aRoot == null)
      {
        Common.ULogFile.sharedInstance.LogError("Serializer GameObject is Null!");
        return;
      }

      if (aPath == null || aPath.Length == 0)
      {
        Common.ULogFile.sharedInstance.LogError("Serializer save path is error!");
        return;
      }

      SecurityElement se = SerializeGameObject(aRoot);
      MonoXmlUtils.SaveXml(aPath, se);

    }

    public static GameObject DeserializeTree(string aPath)
    {
      // Returns null for an empty path or a file with no root element. Any exception while parsing
      // or rebuilding is logged and also gives null.
      if (string.IsNullOrEmpty(aPath))
      {
        return null;
      }

      try
      {
        SecurityParser sp = MonoXmlUtils.LoadXml(aPath);

        if (sp == null || sp.ToXml() == null)
        {
          return null;
        }

        // The root element is given no parent, so the rebuilt top object sits at the scene root.
        GameObject obj = DeserializeGameObject(sp.ToXml(), null);

        return obj;

      }
      catch (Exception ex)
      {
        Common.ULogFile.sharedInstance.LogError("Deserialize file: " + aPath + " failed!" + ex.ToString());
      }

      return null;
    }



    private static SecurityElement SerializeGameObject(GameObject aObj)
    {
      // An object without an ObjectSerializer is skipped together with its whole subtree, because
      // the recursion stops there.
      if (null == aObj.GetComponent<ObjectSerializer>())
        return null;

      SecurityElement elem = new SecurityElement(DataType.Object.ToString());
      elem.SetAttribute("type", DataType.Object.ToString());
      elem.SetAttribute("name", aObj.name);

      var components = aObj.GetComponents<Component>();

      foreach (var com in components)
      {
        SecurityElement childSec = null;
        if (com as ObjectSerializer)
        {
          // The marker component itself is not written; DeserializeGameObject adds it back in edit
          // mode.
          childSec = null;
        }
        else if (com as Transform)
        {
          childSec = SerializeTransform(com as Transform);
        }
        else if (com as BoxCollider)
        {
          childSec = SerializeBoxCollider(com as BoxCollider);
        }
        else
        {
          // Any other component takes the generic path with an empty field name, which marks it as
          // a Component node.
          childSec = Serialize(com, string.Empty);
        }

        if (childSec != null)
          elem.AddChild(childSec);
      }

      // Child objects are appended after all component elements of this object.
      for (int i = 0; i < aObj.transform.childCount; ++i)
      {
        SecurityElement se = SerializeGameObject(aObj.transform.GetChild(i).gameObject);
        if (se != null)
          elem.AddChild(se);
      }

      return elem;
    }

    private static SecurityElement Serialize(object aObj, string aFieldName)
    {
      // Returns null for a null value and for a collection SerializeCollection could not classify.
      // The caller then leaves that field out, and the field keeps its default on load.
      if (aObj == null)
      {
        return null;
      }

      Type valueType = aObj.GetType();
      // Collections are detected by the non-generic ICollection interface; strings do not
      // implement it and go to SerializeNonCollection.
      Type interfaceType = valueType.GetInterface("ICollection");

      // The tag is the field name, which Deserialize uses to find the field to set. Top-level
      // components get component, and collection entries get item, key or value.
      SecurityElement elem = new SecurityElement((aFieldName.Length > 0 ? aFieldName : "component"));
      elem.SetAttribute("type", "unknown");
      elem.SetAttribute("valueType", valueType.AssemblyQualifiedName);


      if (interfaceType != null)
      {
        SerializeCollection(aObj, aFieldName, elem);
        // unknown survives only when the collection is neither a dictionary, an IList nor a
        // LinkedList.
        if (elem.Attribute("type") == "unknown")
          return null;
      }
      else
      {
        SerializeNonCollection(aObj, aFieldName, elem);
      }

      return elem;
    }

    private static void SerializeNonCollection(object aObj, string aFieldName, SecurityElement aCurNode)
    {
      Type valueType = aObj.GetType();
      if (valueType.IsPrimitive)
      {
        aCurNode.SetAttribute("type", DataType.Atom.ToString());
        // Convert.ToString uses the current culture, and Convert.ChangeType reads the text back
        // under the culture in effect at load.
        aCurNode.SetAttribute("value", System.Convert.ToString(aObj));
      }
      else if (valueType.IsEnum)
      {
        aCurNode.SetAttribute("type", DataType.Enum.ToString());
        aCurNode.SetAttribute("value", System.Convert.ToString(aObj));
      }
      else if (valueType == typeof(decimal))
      {
        aCurNode.SetAttribute("type", DataType.Decimal.ToString());
        aCurNode.SetAttribute("value", System.Convert.ToString(aObj));
      }
      else if (valueType == typeof(string))
      {
        aCurNode.SetAttribute("type", DataType.String.ToString());
        aCurNode.SetAttribute("value", System.Convert.ToString(aObj));
      }
      else if (valueType == typeof(DateTime))
      {
        aCurNode.SetAttribute("type", DataType.DateTime.ToString());
        DateTime time = (DateTime)aObj;
        aCurNode.SetAttribute("value", time.ToString());
      }
      else
      {
        // An empty field name means a top-level component, tagged Component for
        // DeserializeGameObject. Nested objects are NonAton and are rebuilt by Deserialize through
        // Activator.
        aCurNode.SetAttribute("type", aFieldName.Length > 0 ? DataType.NonAton.ToString() : DataType.Component.ToString());
        aCurNode.SetAttribute("valueType", valueType.AssemblyQualifiedName);

        // The lookup yields public instance fields only; properties are not written.
        var fields = valueType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetField | BindingFlags.SetField);
        for (int i = 0; i < fields.Length; ++i)
        {
          // Fields marked NonSerialized are left out.
          if (fields[i].IsNotSerialized)
            continue;

          SecurityElement tempSe = Serialize(fields[i].GetValue(aObj), fields[i].Name);
          if (tempSe != null)
            aCurNode.AddChild(tempSe);
        }
      }
    }

    private static void SerializeCollection(object aObj, string aFieldName, SecurityElement aCurNode)
    {
      // Sets type to Dictionary, Array, List or LinkedList. Any other collection leaves it
      // unknown, so Serialize discards the node.
      Type valueType = aObj.GetType();
      Type ilistType = valueType.GetInterface("IList");   //包括IList、IList<T>
      Type iDicType = valueType.GetInterface("IDictionary");  //包括IDictionary、IDictionary<T>
      if (iDicType != null)
      {
        aCurNode.SetAttribute("type", DataType.Dictionary.ToString());
        Type enumType = iDicType.GetInterface("IEnumerable");
        IEnumerable list = aObj as IEnumerable;

        int count = 0;
        foreach (var item in list)
        {
          // Key and Value are read by reflection, so both KeyValuePair items and DictionaryEntry
          // items work.
          var key = item.GetType().GetProperty("Key").GetValue(item, null);
          var value = item.GetType().GetProperty("Value").GetValue(item, null);

          SecurityElement tempSek = Serialize(key, "key");
          SecurityElement tempSev = Serialize(value, "value");

          // A pair is written only if both halves serialize, which keeps key and value nodes
          // strictly alternating for DeserializeDictionary.
          if (tempSek != null && tempSev != null)
          {
            aCurNode.AddChild(tempSek);
            aCurNode.AddChild(tempSev);
            count++;
          }

        }
      }
      else
      {
        Type enumType = valueType.GetInterface("IEnumerable");
        IEnumerable list = aObj as IEnumerable;

        int count = 0;
        foreach (var item in list)
        {
          // Null items produce no element and are dropped, so count is the number of written
          // items, not the collection length.
          SecurityElement temp = Serialize(item, "item");
          if (temp != null)
          {
            aCurNode.AddChild(temp);
            count++;
          }
        }

        //是否为array类型
        if (ilistType != null)
        {
          // Arrays have System.Array as their base type; any other IList, such as List<T>, counts
          // as a List. count sizes the array on load.
          aCurNode.SetAttribute("type", (valueType.BaseType == typeof(Array) ? DataType.Array.ToString() : DataType.List.ToString()));
          aCurNode.SetAttribute("count", count.ToString());
        }

        // LinkedList<T> does not implement IList, so it is recognised by its type name instead.
        if (valueType.FullName.Contains("LinkedList"))
        {
          aCurNode.SetAttribute("valueType", valueType.AssemblyQualifiedName);
          aCurNode.SetAttribute("type", DataType.LinkedList.ToString());
        }
      }
    }


    private static SecurityElement SerializeTransform(Transform aTrans)
    {
      // Stores world position and rotation as x,y,z,qx,qy,qz,qw with the invariant culture, so the
      // decimal separator is always a dot for ToSingle_Unsafe. Scale is not written.
      SecurityElement elem = new SecurityElement("component");
      elem.SetAttribute("type", DataType.Transform.ToString());
      elem.SetAttribute("valueType", typeof(Transform).FullName);
      var tx = aTrans.position.x.ToString(CultureInfo.InvariantCulture) + ",";
      var ty = aTrans.position.y.ToString(CultureInfo.InvariantCulture) + ",";
      var tz = aTrans.position.z.ToString(CultureInfo.InvariantCulture) + ",";
      var rx = aTrans.rotation.x.ToString(CultureInfo.InvariantCulture) + ",";
      var ry = aTrans.rotation.y.ToString(CultureInfo.InvariantCulture) + ",";
      var rz = aTrans.rotation.z.ToString(CultureInfo.InvariantCulture) + ",";
      var rw = aTrans.rotation.w.ToString(CultureInfo.InvariantCulture);
      elem.SetAttribute("value", tx + ty + tz + rx + ry + rz + rw);

      return elem;
    }

    private static SecurityElement SerializeBoxCollider(BoxCollider aCollider)
    {
      SecurityElement elem = new SecurityElement("component");
      // The value order is isTrigger,centerX,centerY,centerZ,sizeX,sizeY,sizeZ, and isTrigger is
      // written as True or False.
      elem.SetAttribute("type", DataType.BoxCollider.ToString());

      elem.SetAttribute("valueType", aCollider.GetType().FullName);
      var isTrigger = aCollider.isTrigger.ToString() + ",";
      var centerX = aCollider.center.x.ToString(CultureInfo.InvariantCulture) + ",";
      var centerY = aCollider.center.y.ToString(CultureInfo.InvariantCulture) + ",";
      var centerZ = aCollider.center.z.ToString(CultureInfo.InvariantCulture) + ",";

      var sizeX = aCollider.size.x.ToString(CultureInfo.InvariantCulture) + ",";
      var sizeY = aCollider.size.y.ToString(CultureInfo.InvariantCulture) + ",";
      var sizeZ = aCollider.size.z.ToString(CultureInfo.InvariantCulture);
      elem.SetAttribute("value", isTrigger + centerX + centerY
          + centerZ + sizeX + sizeY + sizeZ);
      return elem;
    }



    private static GameObject DeserializeGameObject(SecurityElement se, GameObject aCurObject)
    {
      // aCurObject is the object being built: null for the root, the parent for a nested Object,
      // and the owner for component nodes.
      if (se == null)
        return null;

      // Parsing ignores case, and an unknown type name throws, which DeserializeTree catches.
      DataType dataType = (DataType)Enum.Parse(typeof(DataType), se.Attribute("type"), true);

      switch (dataType)
      {
        case DataType.Transform:
          DeserializeTransform(se, aCurObject);
          break;
        case DataType.BoxCollider:
          DeserializeBoxCollider(se, aCurObject);
          break;
        case DataType.Component:
          // Type.GetType needs the assembly-qualified name written by Serialize. Each child tag is
          // then looked up as a public field, and tags with no matching field are ignored.
          Type type = Type.GetType(se.Attribute("valueType"));
          Component com = aCurObject.AddComponent(type);
          {
            if (se.Children != null)
            {
              for (int i = 0; i < se.Children.Count; ++i)
              {
                SecurityElement temp = se.Children[i] as SecurityElement;
                if (temp == null)
                  continue;
                object value = Deserialize(temp);
                var field = com.GetType().GetField(temp.Tag);
                if (field != null)
                {
                  field.SetValue(com, value);
                }
              }
            }
          }
          break;

        case DataType.Object:
          // The new GameObject comes with its own Transform, whose world pose the saved Transform
          // element then overwrites.
          GameObject curGameObject = new GameObject();
          curGameObject.name = se.Attribute("name");
          curGameObject.transform.parent = aCurObject == null ? null : aCurObject.transform;
          if (!Application.isPlaying)
          {
            // Re-adding the marker in edit mode keeps the loaded tree saveable by
            // SerializeGameObject.
            curGameObject.AddComponent<ObjectSerializer>();
          }

          if (se.Children != null)
          {
            for (int i = 0; i < se.Children.Count; ++i)
            {
              SecurityElement temp = se.Children[i] as SecurityElement;
              if (temp == null)
                continue;

              // Each child element is either a component node, applied to curGameObject, or a
              // nested Object, created under it.
              DeserializeGameObject(temp, curGameObject);
            }
          }

          return curGameObject;
      }

      // Value types handled by Deserialize, such as Atom, reach here and return null without
      // effect.
      return null;
    }
    /// <summary>
    /// Hand parser for the numbers written above: digits, one '-', and one '.'. "-1.25" gives
    /// -(1+0.2+0.05) = -1.25. Values with an exponent are parsed with the invariant culture;
    /// other characters are folded in as digit values.
    /// </summary>
    private static float ToSingle_Unsafe(string str)
    {
      // float.ToString writes very small or very large values in exponent form, such as 1E-05,
      // which the loop below cannot read.
      if (str.IndexOf('E') >= 0 || str.IndexOf('e') >= 0)
        return float.Parse(str, NumberStyles.Float, CultureInfo.InvariantCulture);
      float rvalue = 0;
      float dec = 0f;
      bool isNeg = false;
      for (int i = 0; i < str.Length; i++)
      {
        var item = str[i];
        if (item == '-')
        {
          isNeg = true;
          continue;
        }

        // v is worked out before the dot check and goes unused for the dot itself.
        var v = (float)(str[i] - '0');
        if (item == '.')
        {
          dec = (float)0.1;
          continue;
        }
        // dec stays 0 for the integer part. After the dot it holds the weight of the next digit:
        // 0.1, then 0.01, and so on.
        if (dec == 0)
        {
          rvalue = (rvalue * 10f) + v;
        }
        else
        {
          rvalue += v * dec;
          dec *= (float)0.1;
        }
      }
      if (isNeg) rvalue *= -1;
      return rvalue;
    }
    private static void DeserializeTransform(SecurityElement se, GameObject aCurObject)
    {
      String[] vs = se.Attribute("value").Split(new char[] { ',' });
      // Any other field count leaves the pose unchanged.
      if (vs.Length == 7)
      {
        aCurObject.transform.position = new Vector3(ToSingle_Unsafe(vs[0]), ToSingle_Unsafe(vs[1]), ToSingle_Unsafe(vs[2]));
        aCurObject.transform.rotation = new Quaternion(ToSingle_Unsafe(vs[3]), ToSingle_Unsafe(vs[4]), ToSingle_Unsafe(vs[5]), ToSingle_Unsafe(vs[6]));
      }
    }
    private static void DeserializeBoxCollider(SecurityElement se, GameObject aCurObject)
    {
      // An existing BoxCollider is reused, so repeated BoxCollider elements update the same
      // collider.
      BoxCollider collider = aCurObject.GetComponent<BoxCollider>();
      if (collider == null)
      {
        collider = aCurObject.AddComponent<BoxCollider>();
      }

      String[] vs = se.Attribute("value").Split(new char[] { ',' });
      if (vs.Length == 7)
      {
        // Convert.ToBoolean reads the True or False text written by SerializeBoxCollider.
        collider.isTrigger = Convert.ToBoolean(Convert.ToBoolean(vs[0]));
        collider.center = new Vector3(ToSingle_Unsafe(vs[1]), ToSingle_Unsafe(vs[2]), ToSingle_Unsafe(vs[3]));
        collider.size = new Vector3(ToSingle_Unsafe(vs[4]), ToSingle_Unsafe(vs[5]), ToSingle_Unsafe(vs[6]));
      }
    }

    private static object Deserialize(SecurityElement se)
    {
      // Mirrors SerializeNonCollection and SerializeCollection. Component, Object, Transform and
      // BoxCollider nodes fall through and yield null.
      DataType dataType = (DataType)Enum.Parse(typeof(DataType), se.Attribute("type"), true);

      switch (dataType)
      {
        case DataType.Atom:
          // valueType holds the assembly-qualified name, so Type.GetType can find types outside
          // the calling assembly.
          return Convert.ChangeType(se.Attribute("value"), Type.GetType(se.Attribute("valueType")));
        case DataType.Enum:
          return Enum.Parse(Type.GetType(se.Attribute("valueType")), se.Attribute("value"), true);
        case DataType.Decimal:
          return Convert.ChangeType(se.Attribute("value"), Type.GetType(se.Attribute("valueType")));
        case DataType.String:
          return se.Attribute("value");
        case DataType.DateTime:
          return DateTime.Parse(se.Attribute("value"));
        case DataType.NonAton:  //自定义类型
          {
            // Needs a public parameterless constructor, and fields absent from the file keep the
            // values that constructor sets.
            object obj = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
            for (int i = 0; se.Children != null && i < se.Children.Count; ++i)
            {
              SecurityElement temp = se.Children[i] as SecurityElement;
              if (temp == null)
                continue;

              object value = Deserialize(temp);

              FieldInfo field = obj.GetType().GetField(temp.Tag);
              if (field != null)
                field.SetValue(obj, value);
            }
            return obj;
          }

        case DataType.Array:
          return DeserializeArray(se);

        case DataType.List:
          return DeserializeList(se);

        case DataType.LinkedList:
          return DeserializeLinkList(se);

        case DataType.Dictionary:
          return DeserializeDictionary(se);

      }

      return null;
    }

    private static object DeserializeArray(SecurityElement se)
    {
      string atrType = se.Attribute("valueType");
      // Removes the [] after the element type name, so System.Int32[], mscorlib becomes
      // System.Int32, mscorlib.
      atrType = atrType.Remove(atrType.IndexOf('['), 2);

      string count = se.Attribute("count");

      // count was taken from the written items, so it matches the number of children read below.
      Array arr = Array.CreateInstance(Type.GetType(atrType), Convert.ToInt32(count));

      int index = 0;
      if (se.Children != null)
      {
        for (int i = 0; i < se.Children.Count; ++i)
        {
          SecurityElement temp = se.Children[i] as SecurityElement;
          if (temp == null)
            continue;

          object obj = Deserialize(temp);
          arr.SetValue(obj, index);
          index++;
        }
      }

      return arr;
    }

    private static object DeserializeList(SecurityElement se)
    {
      object list = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
      // Add is looked up once and called for each item in file order.
      MethodInfo method = list.GetType().GetMethod("Add");
      if (se.Children != null)
      {
        for (int i = 0; i < se.Children.Count; ++i)
        {
          SecurityElement temp = se.Children[i] as SecurityElement;
          if (temp == null)
            continue;

          object item = Deserialize(temp);
          method.Invoke(list, new object[] { item });
        }
      }
      return list;
    }
    private static object DeserializeLinkList(SecurityElement se)
    {
      string atrType = se.Attribute("valueType");
      Type type = Type.GetType(se.Attribute("valueType"));
      var list = Activator.CreateInstance(type);
      if (se.Children != null)
      {
        for (int i = 0; i < se.Children.Count; ++i)
        {
          SecurityElement temp = se.Children[i] as SecurityElement;
          if (temp == null)
            continue;

          object item = Deserialize(temp);
          var listMethods = list.GetType().GetMethods();
          // Array.Find takes the first method named AddLast from the method list.
          var method = System.Array.Find(listMethods, (mi) => { return mi.Name == "AddLast" ; });
          method.Invoke(list, new object[] { item });
        }
      }
      return list;
    }
    private static object DeserializeDictionary(SecurityElement se)
    {
      // Relies on key and value nodes alternating: a key node is held until the next value node,
      // which then adds the pair. A duplicate key makes Add throw.
      object dictionary = Activator.CreateInstance(Type.GetType(se.Attribute("valueType")));
      object key = null;
      object value = null;
      MethodInfo method = dictionary.GetType().GetMethod("Add");
      if (se.Children != null)
      {
        for (int i = 0; i < se.Children.Count; ++i)
        {
          SecurityElement temp = se.Children[i] as SecurityElement;
          if (temp == null)
            continue;

          if (temp.Tag == "key")
          {
             key = Deserialize(temp);
          }
          else
          {
            value = Deserialize(temp);
            method.Invoke(dictionary, new object[] { key, value });
          }
        }
      }
      return dictionary;
    }
  }

}
