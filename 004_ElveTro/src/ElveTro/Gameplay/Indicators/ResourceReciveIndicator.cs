/*
 * Queues received resource amounts and shows them one at a time through the UI controller, waiting
 * showingDelay seconds after each one. Each Recieve event delivers a Dictionary<string,int> whose
 * entries are appended to the pool. A single coroutine drains the pool while isShowing is set, and
 * entries with a zero amount or a key unknown to ResourceSettings.HashItems are dropped without a
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.Common.UI;

namespace ElveTro.Gameplay.Indicators
{
    public class ResourceReciveIndicator : MonoBehaviour
    {
        [SerializeField] private float showingDelay = 1f;

        private bool isShowing = false;
        /// <summary>
        /// Null until the first event, which creates the list from its dictionary.
        /// </summary>
        private List<KeyValuePair<string, int>> resourcesPool = null;
        private ResourceReciveIndicatorUIController controller;
        private ResourceSettings resourceSettings;

        private void Start()
        {
            controller = UIManager.GetController<ResourceReciveIndicatorUIController>();
            resourceSettings = SGContainer.Get<ResourceSettings>();

            EM.StartListening(ResourceEventTypes.Recieve, OnRecieveResources);
        }

        private void OnDestroy()
        {
            EM.StopListening(ResourceEventTypes.Recieve, OnRecieveResources);
        }

        private void OnRecieveResources(object data)
        {
            if (resourcesPool == null)
            {
                // If data is not a Dictionary<string,int>, the as cast gives null, and both the
                // List constructor and AddRange throw ArgumentNullException.
                resourcesPool = new List<KeyValuePair<string, int>>(data as Dictionary<string, int>);
            }
            else
            {
                resourcesPool.AddRange(data as Dictionary<string, int>);
            }

            // The flag stops a second coroutine from starting. Entries added while one runs are
            // still shown, because the loop checks Count on each pass.
            if (!isShowing)
                StartCoroutine(ShowResources());

        }

        /// <summary>
        /// Clears isShowing only after the pool is empty, so the next event starts a fresh pass.
        /// </summary>
        private IEnumerator ShowResources()
        {
            isShowing = true;

            while(resourcesPool.Count != 0)
            {
                var pair = resourcesPool[0];

                if (pair.Value == 0 || !resourceSettings.HashItems.TryGetValue(pair.Key, out var val))
                {
                    resourcesPool.RemoveAt(0);
                }
                else
                {
                    controller.ShowResource(val.Icon, pair.Value);
                    resourcesPool.RemoveAt(0);
                    yield return new WaitForSeconds(showingDelay);
                }
            }

            isShowing = false;
        }
    }
}
