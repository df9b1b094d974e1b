/*
 * Holds one static list of (event name, handler) pairs shared by all callers for the life of the
 * process. addListener skips an exact duplicate pair, removeListener drops the first matching
 * pair, and dispatchListener calls every handler registered under the event's name in registration
 * order.
 */
using UnityEngine;
using System.Collections.Generic;

public class CylerexActivity {

    public delegate void EventHandler(CylerexEvent ev);

    private struct Delegates {
        public EventHandler handler;
        public string name;

        public Delegates(string eventName, EventHandler eventHandler) {
            handler = eventHandler;
            name = eventName;
        }
    }

    private static List<Delegates> delegates = new List<Delegates>();

    public static void addListener(string eventCurrent, EventHandler handler) {
        Delegates listener = new Delegates(eventCurrent, handler);
        // Delegate equality compares target and method, so the same method bound to two different
        // objects counts as two separate listeners.
        if (!delegates.Exists(i => i.handler == handler && i.name == eventCurrent)) {
            delegates.Add(listener);
        }
    }

    public static void removeAllListeners() {
        delegates.Clear();
    }

    public static void removeListener(string eventCurrent, EventHandler handler) {
        int index = delegates.FindIndex(i => i.handler == handler && i.name == eventCurrent);
        if (index >= 0) {
            delegates.RemoveAt(index);
        }
    }

    public static void dispatchListener(CylerexEvent ev) {
        if (delegates.Count > 0) {
            // FindAll returns a new list, so a handler that adds or removes listeners during
            // dispatch does not change which handlers run for this event.
            List<Delegates> found = delegates.FindAll(i => i.name == ev.name);
            if (found.Count > 0) {
                for (int i = 0; i < found.Count; i++) {
                    found[i].handler(ev);
                }
            }
        }
    }
}
