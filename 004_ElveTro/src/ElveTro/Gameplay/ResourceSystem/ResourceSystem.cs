/*
 * Holds the player's resource counts and the resource definitions loaded from a Google Sheet.
 * ResourceSystem keeps one ObjectResources cache, seeded in Start from the inspector start list.
 * Static wrappers route through the scene instance to add, check, spend and delete amounts, and
 * each change raises ResourceEventTypes.Update carrying the whole cache, which UIResourcesView
 * listens to. The *Action methods parse text such as "wood:2,stone:5" so UnityEvents can call
 * them.
 */
using System.Linq;
using Newtonsoft.Json;
using SYROVIO.Container;
using SYROVIO.GoogleSheets;
using UnityEngine;
using ElveTro.Common.Attributes;
using ElveTro.Common.Generic;
using Debug = UnityEngine.Debug;

namespace ElveTro.Gameplay.ResourceSystem
{
    
    public static class CountDataToObjectResources
    {
        /// <summary>
        /// Merges key/count pairs into one bundle and sums repeated keys. For example, (wood,2),
        /// (stone,1), (wood,3) gives wood 5 and stone 1. An empty list gives an empty bundle.
        /// </summary>
        public static ObjectResources ToObjectResources(this System.Collections.Generic.List<CountData> data)
        {
            var _resources = new ObjectResources();

            foreach (var item in data)
            {
                if (_resources.ContainsKey(item.key))
                {
                    _resources[item.key] += item.count;
                }
                else
                {
                    _resources.Add(item.key, item.count);
                }
            }

            return _resources;
        }
    }
    
    /// <summary>
    /// Settings from Google Sheet
    /// </summary>
    [GoogleSheet("Gameplay", "Resources")]
    public class ResourceSettings : ContainerHashDictionary<ResourceData>
    {
        /// <summary>
        /// Время ролбэка ресурсов.
        /// </summary>
        public float rollbackTime;

        /// <summary>
        /// Процент ролбэка ресурсов.
        /// </summary>
        public int rollbackPercent;
    }

    [System.Serializable]
    public class ResourceData : IDictionaryItem
    {
        [SerializeField] [GoogleSheetParam("ID")]
        private string id;

        /// <summary> Здесь указывается название спрайта прямо в строке! </summary>
        [SerializeField] [GoogleSheetParam("Icon")]
        private string icon;

        /// <summary>
        /// Глобальный ли ресурс
        /// </summary>
        [SerializeField] [GoogleSheetParam("Global Resource")]
        private bool isGlobalResource;
        
        /// <summary>
        /// The special flag decides which UIResourcesView shows the resource; see that view's
        /// isSpecialResources filter.
        /// </summary>
        [SerializeField] [GoogleSheetParam("Special Resource")]
        private bool isSpecialResource;

        /// <summary>
        /// The sprites are looked up by name on every read. The disabled sprite's name is the icon
        /// name plus _off, so an icon named coin pairs with coin_off.
        /// </summary>
        public Sprite Icon => ImageBuffer.GetSprite(icon);
        public Sprite IconDisabled => ImageBuffer.GetSprite(icon + "_off");

        public bool IsGlobalResource => isGlobalResource;

        public bool IsSpecialResource => isSpecialResource;

        public string Id => id;
    }

    /// <summary>
    /// Система ресурсов. Может хранить данные перечисленные в ResourceSettings
    /// </summary>
    public class ResourceSystem : SingleObjectInScene<ResourceSystem>
    {
        /// <summary>
        /// These seed amounts are added once in Start, and repeated keys are summed.
        /// </summary>
        [Header("Стартовые ресурсы")]
        [SerializeField] private System.Collections.Generic.List<CountData> startResources = new System.Collections.Generic.List<CountData>();
        
        /// <summary> Кэш загруженных ресурсов </summary>
        private ObjectResources _resources = new ObjectResources();

        /// <summary>
        /// Returns the live cache that the system changes, and throws when no instance exists.
        /// </summary>
        public static ObjectResources Resources => instance._resources;

        private void Start()
        {
            // Skipped when the list is empty, so no receive or update events are raised at
            // startup.
            if (startResources.Count > 0)
            {
                _PutResources(startResources.ToObjectResources());
            }
        }

        /// <summary>
        /// Adds each amount to the cache and creates any missing keys; negative amounts are added
        /// as given. The events follow the merge. Recieve carries only the incoming bundle,
        /// UpdateConstruction has no payload, and Update carries the full cache.
        /// </summary>
        private void _PutResources(ObjectResources resources)
        {
            if (resources == null) return;

            foreach (var res in resources)
            {
                if (!_resources.ContainsKey(res.Key))
                    _resources.Add(res.Key, res.Value);
                else
                {
                    _resources[res.Key] += res.Value;
                }
            }

            EM.Trigger(ResourceEventTypes.Recieve, resources);
            EM.Trigger(EventTypes.UpdateConstruction);
            EM.Trigger(ResourceEventTypes.Update, _resources);
        }
        
        public static void PutResources(ObjectResources resources)
        {
            // Does nothing when no instance exists, unlike GetResources and RemoveResourceById,
            // which throw.
            instance?._PutResources(resources);
        }

        public static void RemoveResourceById(string resourceId)
        {
            instance.RemoveResource(resourceId);
        }

        /// <summary>
        /// Deletes whole entries instead of subtracting. The id may list several keys separated by
        /// semicolons, each trimmed, so "wood; stone" removes both. Unknown keys are skipped, and
        /// Update is raised even when nothing changed.
        /// </summary>
        public void RemoveResource(string id)
        {
            var _res = _resources;

            var _ids = id.Split(';').ToList();

            foreach (var _id in _ids)
            {
                if (_res.ContainsKey(_id.Trim()))
                {
                    _res.Remove(_id.Trim());
                }
            }
            
            EM.Trigger(ResourceEventTypes.Update, _res);
        }

        /// <summary>
        /// Passes only when every requested key is held with at least the requested amount. A null
        /// or empty bundle passes, and the endless-resources debug flag passes anything. For
        /// example, holding wood 3 and asking for wood 5 gives false.
        /// </summary>
        private bool _CheckResources(ObjectResources resources)
        {
            if (DebugHelperConsts.IsEndlessResources) return true;

            if (resources == null) return true;

            foreach (var res in resources)
            {
                if (!_resources.ContainsKey(res.Key) || _resources[res.Key] < res.Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lists the shortfall for each key. Holding wood 3 and needing wood 5 and stone 2 (none
        /// held) gives wood 2 and stone 2. Keys already covered are left out, so an affordable
        /// request gives an empty bundle. It reads the instance directly, so a live ResourceSystem
        /// is needed.
        /// </summary>
        public static ObjectResources GetMissedResources(ObjectResources sourceResources)
        {
            var resources = new ObjectResources();

            foreach (var _source in sourceResources)
            {
                if (!SingleObjectInScene<ResourceSystem>.instance._resources.ContainsKey(_source.Key) || SingleObjectInScene<ResourceSystem>.instance._resources[_source.Key] < _source.Value)
                {
                    if (resources == null)
                        resources = new ObjectResources();
                    
                    // current stays 0 for a key that is not held, so the whole requested amount
                    // counts as missing.
                    SingleObjectInScene<ResourceSystem>.instance._resources.TryGetValue(_source.Key, out var current);
                    resources.Add(_source.Key, _source.Value - current);
                }
            }

            return resources;
        }
        
        /// <summary>
        /// Returns false when no instance exists, where the other wrappers would throw.
        /// </summary>
        public static bool CheckResources(ObjectResources resources)
        {
            if (instance == null)
            {
                return false;
            }
            
            return instance._CheckResources(resources);
        }

        /// <summary>
        /// Spends each key on its own. A key is reduced only when enough of it is held; a key that
        /// is short is left unchanged while the others in the same bundle are still spent.
        /// All-or-nothing spending needs a CheckResources call first. Both events are raised for
        /// any non-null bundle, even if nothing was subtracted.
        /// </summary>
        private void _GetResources(ObjectResources resources)
        {
            if (resources != null)
            {
                foreach (var res in resources)
                {
                    if (_resources.ContainsKey(res.Key) && _resources[res.Key] >= res.Value)
                    {
                        _resources[res.Key] -= res.Value;
                        if (_resources[res.Key] < 0)
                            _resources[res.Key] = 0;
                    }
                }

                EM.Trigger(EventTypes.UpdateConstruction);
                EM.Trigger(ResourceEventTypes.Update, _resources);
            }
        }
        
        public static void GetResources(ObjectResources resources)
        {
            instance._GetResources(resources);
        }

        /// <summary>
        /// Parses "wood:2, stone:5" into wood 2 and stone 5 and adds them. Keys are split on commas
        /// and colons but not trimmed, so the space after a comma stays part of the next key ("
        /// stone"); counts are trimmed before int parsing. A repeated key, a missing colon or a bad
        /// number throws inside the loop before PutResources, so the error is logged and nothing is
        /// added.
        /// </summary>
        public void PutResourcesAction(string putString)
        {
            var par = putString.Split(',').ToList();

            var res = new ObjectResources();
            
            try
            {
                foreach (var p in par)
                {
                    var p2 = p.Split(':').ToList();
                    var key = p2[0];
                    var count = int.Parse(p2[1].Trim());
                    
                    res.Add(key, count);
                }

                PutResources(res);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Ошибка PutResourcesAction: Не удалось добавить ресурсы! Проверьте правильность написания строки! " + e.Message);
            }
        }
        
        /// <summary>
        /// Uses the same text format and error handling as PutResourcesAction. The parsed bundle is
        /// then spent through GetResources, with that method's per-key behaviour.
        /// </summary>
        public void GetResourcesAction(string putString)
        {
            var par = putString.Split(',').ToList();

            var res = new ObjectResources();
            
            try
            {
                foreach (var p in par)
                {
                    var p2 = p.Split(':').ToList();
                    var key = p2[0];
                    var count = int.Parse(p2[1].Trim());
                    
                    res.Add(key, count);
                }

                GetResources(res);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Ошибка GetResourcesAction: Не удалось удалить ресурсы! Проверьте правильность написания строки! " + e.Message);
            }
        }

        /// <summary>
        /// Spends the whole held amount of one key through GetResources. The entry stays in the
        /// cache with count 0, whereas RemoveResource deletes it. A key that is not held throws on
        /// the lookup, and the error is logged.
        /// </summary>
        public void RemoveResourceAction(string putString)
        {
            var res = new ObjectResources();
            
            try
            {
                var key = putString;
                var count = instance._resources[key];
                    
                res.Add(key, count);

                GetResources(res);
            }
            catch (System.Exception e)
            {
                Debug.LogError("Ошибка PutResourcesAction: Не удалось удалить ресурс! Проверьте правильность написания строки! " + e.Message);
            }
        }
    }
}
