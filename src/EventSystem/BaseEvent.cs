using System;

namespace EventSystem
{
    [Serializable]
    public class BaseEvent : IEvent
    {
        private string type;
        /// <summary>
        /// Кто рассылает данное событие; null when the one-argument constructor is used.
        /// </summary>
        private object sender;                      // Kто даспатчит даннае сабыцце.

        public string Type => type;

        public object Sender => sender;
        
        public BaseEvent()
        {
        }
    
        // Стварае сабытке экзэмпляр
        public BaseEvent(string eventType)
        {
            type = eventType; sender = null;
        }
    
        // Стварае сабытке экзэмпляр
        public BaseEvent(string eventType, object sender)
        {
            type = eventType; this.sender = sender;
        }
        
        //Для вываду ў лагер строчнага паведамлення аб сабытку
        public override string ToString()
        {
            // The color tag is rich text shown in the Unity console.
            return $"[Event] type[<color=lightblue>{Type}</color>], sender[{Sender}]";
        }
    }
}
