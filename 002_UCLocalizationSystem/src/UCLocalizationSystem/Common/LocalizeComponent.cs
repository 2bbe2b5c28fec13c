/*
 * Base for scene components that stay on the observer's refresh list for their whole lifetime, in
 * the editor too through ExecuteInEditMode. Each one is localized as soon as it registers in
 * Awake.
 */
using UnityEngine;

namespace UCLocalizationSystem.Common
{
    [ExecuteInEditMode]
    public abstract class LocalizeComponent : MonoBehaviour, ILocalize
    {
        [SerializeField, HideInInspector]
        protected Component linkedCompnent;
        void Awake()
        {
            LocalizeObserver.RegisterLocalize(this);
        }
        /// <summary>
        /// Overrides must call base, or the destroyed component stays in the observer's list.
        /// </summary>
        protected virtual void OnDestroy()
        {
            LocalizeObserver.UnregisterLocalize(this);
        }

        public abstract void Localize(DataContainer data);
    }
}
