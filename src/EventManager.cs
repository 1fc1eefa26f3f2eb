/*
 * Runs an event bus on one scene MonoBehaviour: listeners register under any object key, and
 * TriggerEvent wraps its argument and key in an EventParam and invokes every listener on that key.
 * The static methods reach the scene instance through the lazy Instance property, whose first
 * successful lookup also creates the dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventParam
{
    public object data;
    /// <summary>
    /// Carries the trigger key, so one handler registered under several keys can tell them apart.
    /// </summary>
    public object key;
}

[System.Serializable]
public class UnityEventCustom : UnityEvent<EventParam> {}

public class EventManager : MonoBehaviour
{
    /// <summary>
    /// Keys use default equality, so string keys match by content and boxed enum keys by type and
    /// value.
    /// </summary>
    private Dictionary <object, UnityEventCustom> eventDictionary;

    private static EventManager eventManager;

    public static EventManager Instance
    {
        get
        {
            // Unity's bool test also treats a destroyed instance as missing, which starts a fresh
            // scene search.
            if (!eventManager)
            {
                eventManager = FindObjectOfType(typeof(EventManager)) as EventManager;

                if (!eventManager)
                {
                    DebugLog.Error("There needs to be one active EventManger script on a GameObject in your scene.");
                }
                else
                {
                    eventManager.Init(); 
                }
            }

            return eventManager;
        }
    }

    void Init ()
    {
        if (eventDictionary == null)
        {
            eventDictionary = new Dictionary<object, UnityEventCustom>();
        }
    }

    /// <summary>
    /// Needs an active EventManager in the scene, because with none Instance is null and the
    /// dictionary lookup cannot run.
    /// </summary>
    public static void RegisterListener (object key, UnityAction<EventParam> listener)
    {
        UnityEventCustom thisEvent = null;
        if (Instance.eventDictionary.TryGetValue (key, out thisEvent))
        {
            thisEvent.AddListener (listener);
        } 
        else
        {
            thisEvent = new UnityEventCustom ();
            thisEvent.AddListener (listener);
            Instance.eventDictionary.Add (key, thisEvent);
        }
    }

    public static void RemoveListener (object key, UnityAction<EventParam> listener)
    {
        // Checks the cached field instead of Instance, so removal never starts a scene search or
        // logs an error.
        if (eventManager == null) 
            return;

        UnityEventCustom thisEvent = null;
        if (Instance.eventDictionary.TryGetValue (key, out thisEvent))
        {
            thisEvent.RemoveListener (listener);
        }
    }

    public static void TriggerEvent (object key, object param = null)
    {
        UnityEventCustom thisEvent = null;
        EventParam eventParam = new EventParam();

        eventParam.data = param;
        eventParam.key = key;

        // A key with no registered listeners is silently ignored.
        if ((Instance != null) && Instance.eventDictionary.TryGetValue(key, out thisEvent))
        {
            thisEvent.Invoke(eventParam);
        }
    }

    // Two values reach the listener together as EventParam.data = object[] { param, param2 }.
    public static void TriggerEvent (object key, object param, object param2)
    {
        TriggerEvent(key, new object[] { param, param2 });
    }
}
