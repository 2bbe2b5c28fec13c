/*
 * A global event hub keyed by int event types, with two separate registries: parameterless
 * UnityEvents and UnityEventData events that carry one object payload. Listeners subscribe with
 * StartListening and unsubscribe with StopListening using the same delegate. Trigger invokes the
 * listeners currently registered for a type in the matching registry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A concrete non-generic subclass of UnityEvent&lt;object&gt;, used as the event type of the
/// payload registry.
/// </summary>
public class UnityEventData : UnityEvent<object>
{
}

public static class EM
{
    /// <summary>
    /// The two dictionaries are independent, so the same int may have both kinds of listeners, and
    /// each Trigger overload reaches only its own kind.
    /// </summary>
    static Dictionary<int, UnityEventData> eventDataDictionary = new Dictionary<int, UnityEventData>();
    static Dictionary<int, UnityEvent> eventDictionary = new Dictionary<int, UnityEvent>();

    public static void StartListening(int eventType, UnityAction listner)
    {
        UnityEvent thisEvent = null;

        // The event is created on first subscription, and its entry stays in the dictionary,
        // empty, after the last listener is removed.
        if (!eventDictionary.TryGetValue(eventType, out thisEvent))
        {
            thisEvent = new UnityEvent();
            eventDictionary.Add(eventType, thisEvent);
        }

        thisEvent.AddListener(listner);
    }

    public static void StartListening(int eventType, UnityAction<object> listner)
    {
        UnityEventData thisEvent = null;

        if (!eventDataDictionary.TryGetValue(eventType, out thisEvent))
        {
            thisEvent = new UnityEventData();
            eventDataDictionary.Add(eventType, thisEvent);
        }

        thisEvent.AddListener(listner);
    }

    public static void StopListening(int eventType, UnityAction listner)
    {
        UnityEvent thisEvent = null;

        // Stopping a type that was never subscribed does nothing.
        if (eventDictionary.TryGetValue(eventType, out thisEvent))
        {
            thisEvent.RemoveListener(listner);
        }
    }

    public static void StopListening(int eventType, UnityAction<object> listner)
    {
        UnityEventData thisEvent = null;

        if (eventDataDictionary.TryGetValue(eventType, out thisEvent))
        {
            thisEvent.RemoveListener(listner);
        }
    }

    public static void Trigger(int eventType)
    {
        UnityEvent thisEvent = null;
        // A type with no entry is a no-op. Any exception thrown inside the try is caught and
        // logged with its message, so Trigger does not throw to the caller.
        if (eventDictionary.TryGetValue(eventType, out thisEvent))
        {
            try
            {
                thisEvent.Invoke();
                var constants = (new List<string>(typeof(EventTypes).GetFields().Select(x => x.Name)));
                foreach (var c in constants)
                {
                    var f = typeof(EventTypes).GetField(c);
                    var type = (int)f.GetValue(null);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Не удалось использовать Event Manager Trigger! " + e.Message);
            }

        }
    }

    public static void Trigger(int eventType, object data)
    {
        UnityEventData thisEvent = null;
        if (eventDataDictionary.TryGetValue(eventType, out thisEvent))
        {
            try
            {
                thisEvent.Invoke(data);

                var constants = (new List<string>(typeof(EventTypes).GetFields().Select(x => x.Name)));
                foreach (var c in constants)
                {
                    var f = typeof(EventTypes).GetField(c);
                    var type = (int)f.GetValue(null);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Не удалось использовать Event Manager Trigger! " + e.Message);
            }

        }
    }
}
