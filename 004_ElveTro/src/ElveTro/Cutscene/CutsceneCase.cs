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

        public string CutsceneId => cutsceneId;


        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Destroying the object also runs the after action, so an explicit Close followed by
        /// destruction fires it twice.
        /// </summary>
        private void OnDestroy()
        {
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
