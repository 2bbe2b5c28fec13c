// Stand-in for small UnityEngine parts the game touches: Gizmos (draw nothing), the IMGUI Event and OnGUI key calls, UnityException, FormerlySerializedAs, and namespaces it only imports.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public enum EventType { KeyDown = 4, KeyUp = 5 }

    // The event an OnGUI call handles; null outside OnGUI.
    public class Event
    {
        public static Event current { get; set; }

        public EventType type;
        public KeyCode keyCode;

        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;

        // Each frame, every key released sends OnGUI with a KeyUp event to the enabled scripts of active objects.
#pragma warning disable CA2255 // the stand-in hooks the frame loop when it loads
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Install() => EngineHost.PreUpdate += SendKeyEvents;

        static void SendKeyEvents()
        {
            foreach (KeyCode key in System.Enum.GetValues(typeof(KeyCode)))
            {
                if (!Input.GetKeyUp(key))
                    continue;
                current = new Event { type = EventType.KeyUp, keyCode = key };
                foreach (var b in EngineHost.s_Behaviours.ToArray())
                    if (b.m_OnEnabled && !b.m_Destroyed)
                        EngineHost.Message(b, "OnGUI");
                current = null;
            }
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

// The game imports these namespaces but calls nothing in them.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour { }
}
