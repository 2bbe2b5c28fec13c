/*
 * Stores object data entries in a ScriptableObject and looks them up by Id. It rebuilds the ids
 * array from the list in Init and in SetCollection. Get returns the stored entry or null. GetClone
 * returns a copy and throws when the id is unknown. Both call LoadCache on what they return.
 */
using System.Collections.Generic;
using System.Linq;
using SYROVIO.Common;
using SYROVIO.Container;
using UnityEngine;
using Object = System.Object;

public class ObjectSettings : ScriptableObject, ICollectionSet<ObjectData>, IContainerObjectInit
{
    [SerializeField]
    private List<ObjectData> _data;
	
    public string[] ids;

    public ObjectData Get(string id)
    {
        // With duplicate ids, List.Find returns the first match.
        var result = _data.Find(x => x.Id == id);
        result?.LoadCache();
        return result;
    }
    public ObjectData GetClone(string id)
    {
        var data = _data.Find(x => x.Id == id);
        if (data == null) throw new System.Exception("Не найдены настройки объекта " + id + "!");
        var result = data.GetClone();
        result?.LoadCache();
        return result;

    }

    public void Init()
    {
        ids = _data?.Select(x => x.Id).ToArray();
    }

    void ICollectionSet<ObjectData>.SetCollection(List<ObjectData> data)
    {
        _data = data;
        ids = _data?.Select(x => x.Id).ToArray();
    }
}
