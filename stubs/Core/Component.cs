// Stand-in for UnityEngine's Component, Behaviour, MonoBehaviour and ScriptableObject (messages are sent by EngineHost).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        /// <summary>
        /// Any string is compared as it stands in this stub, while Unity also checks that the tag
        /// is defined in the Tag Manager and logs an error when it is not.
        /// </summary>
        public bool CompareTag(string tag) => m_GameObject.tag == tag;

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();

        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName) => m_GameObject.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour b) EngineHost.SyncBehaviour(b);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_Started, m_OnEnabled;   // m_OnEnabled: OnEnable ran and OnDisable has not since

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in EngineHost.s_Coroutines) if (co.m_Owner == this && co.m_Routine == routine) co.m_Done = true;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.m_Done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in EngineHost.s_Coroutines) if (co.m_Owner == this) co.m_Done = true;
        }

        // Invoke timers run on scaled time; they are cancelled only by CancelInvoke or Destroy.
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.CancelInvokes(this, null, true);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName, true);
        public bool IsInvoking() => EngineHost.CancelInvokes(this, null, false);
        public bool IsInvoking(string methodName) => EngineHost.CancelInvokes(this, methodName, false);
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = Construct(type);
            so.AwakeAndEnable();
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        // For loaders that fill the fields before Awake/OnEnable, as Unity's deserialization does.
        internal static ScriptableObject Construct(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);

        internal void AwakeAndEnable()
        {
            EngineHost.Message(this, "Awake");
            EngineHost.Message(this, "OnEnable");
        }
    }
}
