/*
 * Maps resource ids to amounts. The indexer returns 0 and logs a warning for unknown ids and
 * ignores writes to them, so new ids must be added with Add or the + operator. Both + operators
 * change and return the left operand rather than building a new object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class ObjectResources : Dictionary<string, int>
{
  public new int this[string key]
  {
    get
    {
      int result = 0;
      if (TryGetValue(key, out result) == false)
      {
        Debug.LogWarning("Невоззможно получить ресурс с id: " + key + ".");
      }

      return result;
    }
    set
    {
      if (ContainsKey(key) == false)
      {
        Debug.LogWarning("Невоззможно получить ресурс с id: " + key + ".");
        return;
      }

      base[key] = value;
    }
  }

  public ObjectResources()
  {

  }

  public ObjectResources(ObjectResources source) : base(source)
  {

  }
  
  public static ObjectResources operator +(ObjectResources left, ObjectResources right)
  {
    foreach (var r in right)
    {
      // Example: {wood:2} + {wood:3, stone:1} turns left into {wood:5, stone:1}.
      if (left.ContainsKey(r.Key))
        left[r.Key] += r.Value;
      else
        left.Add(r.Key, r.Value);
    }

    return left;
  }

  public static ObjectResources operator +(ObjectResources left, int right)
  {
    // ToArray snapshots the pairs so values can be written during the loop; every entry grows by
    // right, e.g. {wood:2} + 1 gives {wood:3}.
    foreach (var key in left.ToArray())
      left[key.Key] += right;

    return left;
  }

  public ObjectResources Copy()
  {
    // Values are ints, so the copy's amounts change independently of this one.
    return new ObjectResources(this);
  }
}
