using System;
using System.Collections.Generic;

namespace EventSystem
{
    /// <summary>
    /// Кіруе падпіскай на сабыткі і іх расылкай зарэгістраваным сабатрымальнікам.
    /// </summary>
    public class EventManager
    {
        /// <summary>
        /// Static and shared by all callers; each event type maps to a set, so a handler subscribed
        /// twice is stored and called once.
        /// </summary>
        private static readonly Dictionary<string, HashSet<EventHandler>> subscribes = new Dictionary<string, HashSet<EventHandler>>();
        protected EventManager() { }
        
        /// <summary> Падпісвае вызначаны метад на сабытак </summary>
        /// <param name="eventType"> Тып сабыцця. </param>
        /// <param name="callback"> Метад патрэбны падпісацца. </param>
        public static void Subscribe(string eventType, EventHandler callback)
        {
            if (!subscribes.ContainsKey(eventType)) subscribes.Add(eventType, new HashSet<EventHandler>());
            if (!subscribes[eventType].Contains(callback)) subscribes[eventType].Add(callback);
        }
        
        /// <summary> Адпісвае вызначаны метад ад сабытка </summary>
        /// <param name="eventType"> Тып сабыцця. </param>
        /// <param name="callback"> Метад патрэбны адпісацца. </param>
        public static void Unsubscribe(string eventType, EventHandler callback)
        {
            if (eventType != null && subscribes.ContainsKey(eventType) && subscribes[eventType].Contains(callback))
            {
                subscribes[eventType].Remove(callback);
                if (subscribes[eventType].Count == 0)
                {
                    // An event type with no handlers left is removed, so ContainsKey in Notify
                    // means at least one subscriber.
                    subscribes.Remove(eventType);
                }
            }
       }
        
        /// <summary> Адпісвае ўсе метады ад сабыццяў </summary>
        public static void UnsubscribeAll()
        {
            // Removes the subscriptions of every object, including those that later call
            // Unsubscribe in OnDestroy; those calls then find nothing to remove.
            subscribes.Clear();
        }
        
        /// <summary> Distpatch event to all suscribed listeners </summary>
        public static void Notify(GameEvent gameEvent, System.Object sender)
        {
            if (subscribes.ContainsKey(gameEvent.type))
            {
                // A copy is iterated, so handlers may subscribe or unsubscribe during dispatch, as
                // windows closing from a handler do, without breaking the loop.
                var handlers = new HashSet<EventHandler>(subscribes[gameEvent.type]);
                foreach (var handler in handlers)
                {
                    // Handlers run in set order, which is not guaranteed; an exception in one
                    // stops the rest from being called.
                    handler(gameEvent, sender);
                }
            }
        }
    }
}
