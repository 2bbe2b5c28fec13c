/*
 * A resource bar that mirrors ResourceSystem's counts in a fixed list of slots and reacts to
 * shortages. On each Update event it walks the whole resource dictionary and keeps the resources
 * whose special flag matches this bar. It fills slots in order and hides the unused ones; the
 * normal bar also shrinks by space for each hidden slot. On MissingResources it blinks the missing
 * resources' icons for duration seconds and then fades them back to white.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.Times;
using ElveTro.Common.UI;


namespace ElveTro.Gameplay.ResourceSystem.UI
{
    public class UIResourcesView : MonoBehaviour, IUIController
    {
        /// <summary>
        /// Set by whichever view wakes first and only replaced while null. With a normal and a
        /// special bar in the scene, only one of them backs the static helpers.
        /// </summary>
        private static UIResourcesView _instance;
        
        [SerializeField] private float duration = 1f;
        [SerializeField] private float  intensity = 3f;

        /// <summary>
        /// Holds the last count shown for each resource id, written by the slots through
        /// SetResourceInDict.
        /// </summary>
        [HideInInspector]
        public System.Collections.Generic.Dictionary<string, int> res = new System.Collections.Generic.Dictionary<string, int>();
        
        [SerializeField] private System.Collections.Generic.List<UIResourceItemBarView> resourcesView;

        [SerializeField] private Color blinkStartColor = Color.red;
        [SerializeField] private Color blinkColor = new Color(0.7075472f,0.3571111f,0.3571111f);
        
        [SerializeField] private float space;

        [SerializeField] private bool isSpecialResources;
        
        private TimeActionAlterable blinkAction;

        private float startSize;
        
        private void Awake()
        {
            // The right offset as laid out in the scene. OnContentResize always subtracts from
            // this base, so repeated calls do not add up.
            startSize = GetComponent<RectTransform>().offsetMax.x;
            EM.StartListening(ResourceEventTypes.Update, SetResources);
            EM.StartListening(ResourceEventTypes.MissingResources, OnMissingResources);
            if (_instance == null)
            {
                _instance = this;
            }
        }

        private void OnDestroy()
        {
            EM.StopListening(ResourceEventTypes.Update, SetResources);
            EM.StopListening(ResourceEventTypes.MissingResources, OnMissingResources);
        }

        private void Start()
        {
            // Sized once at startup, before any Update event, from the slots' initial active
            // states.
            OnContentResize();
            if (_instance == null)
            {
                _instance = this;
            }
        }

        public static System.Collections.Generic.Dictionary<string, int> GetResources()
        {
            return _instance.res;
        }

        /// <summary>
        /// The indexer throws for a resource that no slot has reported yet.
        /// </summary>
        public static int GetResourceValue(string _key)
        {
            return _instance.res[_key];
        }

        /// <summary>
        /// Метод для обновления информации о количестве ресурса в словаре текущих ресурсов
        /// </summary>
        /// <param name="key">Ключ = ИД ресурса</param>
        /// <param name="value">Значение = количество ресурса</param>
        public static void SetResourceInDict(string key, int value)
        {
            if (_instance != null)
            {
                // Remove followed by Add overwrites the value. A call made before any view has
                // woken is dropped.
                if (_instance.res.ContainsKey(key))
                {
                    _instance.res.Remove(key);
                }
                
                _instance.res.Add(key, value);
            }
        }

        /// <summary>
        /// Метод для обновления информации о количестве ресурсов в UI 
        /// </summary>
        private void SetResources(object input)
        {
            // The payload is ResourceSystem's live cache, read here as a plain string-to-int
            // dictionary.
            var resources = (System.Collections.Generic.Dictionary<string, int>)input;
            
            if (resources != null)
            {
                var resCount = 0;

                foreach (var item in resources)
                {
                    // проверяем что контейнеров под ресурсы хватает иначе выходим с ошибкой
                    if (resCount >= resourcesView.Count)
                    {
                        Debug.LogError("Мест под ресурсы недостаточно!");
                        Debug.Break();
                        return;
                    }
                    ResourceData data = SGContainer.Get<ResourceSettings>().Get(item.Key);
                    // An unknown id stops the whole refresh. Later slots are neither filled nor
                    // hidden, and no resize runs.
                    if (data == null)
                    {
                        Debug.LogError("Не найдена Data для ресурса " + item.Key);
                        return;
                    }

                    // A special bar takes only special resources, and a normal bar takes only the
                    // rest.
                    if ((isSpecialResources && data.IsSpecialResource) || (!isSpecialResources && !data.IsSpecialResource))
                    {
                        // Slots are filled in the dictionary's enumeration order, so a slot can
                        // show a different resource after keys are removed.
                        resourcesView[resCount].SetInfo(item.Value, data != null ? data.Icon : null, data != null ? data.Id : "");
                        resCount++;
                    }
                }

                // Example: 6 slots and 4 matching resources leave slots 4 and 5 hidden.
                if (resCount < resourcesView.Count)
                {
                    for (var i = resCount; i < resourcesView.Count; i++)
                    {
                        resourcesView[i].Hide();
                    }
                }
                
                if (!isSpecialResources)
                    OnContentResize();
            }
        }

        private void OnMissingResources(object data)
        {
            var missedResources = (ObjectResources)data;
            
            var currentResources = ResourceSystem.Resources;

            // A new shortage cancels the blink held in blinkAction and resets every slot icon to
            // white before starting again.
            if (blinkAction != null)
            {
                blinkAction.Cancel();
                foreach (var res in resourcesView)
                    res.SetColor(Color.white);
            }
                
            foreach (var res in resourcesView)
            {
                // Slots are matched by resName, so a slot that never received a named SetInfo is
                // never blinked.
                if (missedResources.ContainsKey(res.resName))
                {
                    blinkAction = TimeManager.PutTimeActionAlterable(duration, (float p) =>
                    {
                        // PingPong over time times intensity completes one full swing every 2 /
                        // intensity seconds, which is about 0.67 s at intensity 3.
                        var pingPong = Mathf.PingPong(Time.time * intensity, 1f);
                                
                        res.SetColor(Color.Lerp(blinkStartColor, blinkColor, pingPong));
                    }, () =>
                    {
                        // After the blink, the icon fades from the colour it ended on to white
                        // over 0.5 / intensity seconds, about 0.17 s at intensity 3, with the
                        // callback's p as the blend factor.
                        var currentColor = res.GetColor();

                        blinkAction = TimeManager.PutTimeActionAlterable(0.5f / intensity, (float p) =>
                        {
                            res.SetColor(Color.Lerp(currentColor, Color.white, p));
                        });
                    });
                }
            }
        }

        public void OnContentResize()
        {
            // Example: startSize 500, space 80 and 2 inactive slots give a right offset of 340.
            var count = resourcesView.Count(x => !x.gameObject.activeSelf);
            var content = GetComponent<RectTransform>();
            content.offsetMax = new Vector2(startSize - space * count, content.offsetMax.y);
        }

        /// <summary>
        /// Returns the position of the first slot whose resName matches, which can be a hidden slot
        /// that kept its old name. Returns null when nothing matches.
        /// </summary>
        public Vector3? GetResourcePosition(string resourceId)
        {
            foreach (var resource in resourcesView)
            {
                if (resource.resName == resourceId)
                    return resource.transform.position;
            }

            return null;
        }
    }
}
