using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace ElveTro.Cutscene
{
    /// <summary>
    /// One cutscene in the scene, and its after actions run when it is closed or destroyed.
    /// </summary>
    public class CutsceneCase : MonoBehaviour
    {
        [SerializeField] string cutsceneId;
        [SerializeField] public UnityEvent afterAction;
        [SerializeField] public UnityEvent afterActionOnMap;
        [SerializeField] public bool useCustomDelay;
        [SerializeField] public float customDelay;
        [SerializeField] public bool useMapAction;

        private int countClick = 0;
        private bool closed;

        public string CutsceneId => cutsceneId;


        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Destroying the object runs the after action only for a case still shown and not yet
        /// closed, so an explicit Close followed by destruction does not fire it twice.
        /// </summary>
        private void OnDestroy()
        {
            if (closed || !gameObject.activeSelf)
                return;
            var mapScene = SceneManager.GetSceneByName("Map");
            // useMapAction picks which of the two events runs, and only one ever runs.
            if (useMapAction)
            {
                afterActionOnMap.Invoke();
            }
            else
            {
                afterAction.Invoke();
            }
        }

        public virtual void Close()
        {
            closed = true;
            var mapScene = SceneManager.GetSceneByName("Map");
            if (useMapAction)
            {
                afterActionOnMap.Invoke();
            }
            else
            {
                afterAction.Invoke();
            }
        }
    }
}
