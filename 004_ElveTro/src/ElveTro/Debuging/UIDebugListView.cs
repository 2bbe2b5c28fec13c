/*
 * Fills a scrollable debug list with button instances and empties it again.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ElveTro.Debuging
{
    public class UIDebugListView : MonoBehaviour
    {
        [SerializeField] UIDebugButton buttonPrefab;
        public Transform content;

        public void Clear()
        {
            var count = content.childCount;
            // Destroy takes effect at the end of the frame, so children keep their indices while
            // this loop runs and every child from the starting count is removed.
            for (int i = 0; i < count; i++)
            {
                Destroy(content.GetChild(i).gameObject);
            }
        }

        public void Add(string label, UnityAction action)
        {
            // New buttons are appended under content, after any existing ones.
            var item = Instantiate(buttonPrefab, content);
            item.Init(label, action);
        }
    }
}
