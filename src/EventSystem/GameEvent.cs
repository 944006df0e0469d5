/*
 * Carries one event as a type string plus five payload slots: bool, int, float, text and object.
 * Each constructor fills only the slots it takes and leaves the rest at their defaults (false, 0,
 * 0f, null). Equals, GetHashCode and ToString all read the same six fields, so two events are
 * equal only when the type and every slot match, defaults included. An event built with only a
 * type therefore differs from one that also set intParam to 1.
 */
using UnityEngine;

namespace EventSystem
{
    [System.Serializable]
    public class GameEvent
    {
        // type of the game event
        public string type;

        // Event parameters
        public bool boolParam;
        public int intParam;
        public float floatParam;
        public string textParam;
        public object objectParam;

        /// <summary>
        /// Leaves type null and every slot at its default, for callers that set the public fields
        /// directly.
        /// </summary>
        public GameEvent() { }

        public GameEvent(string eventType)
        {
            this.type = eventType;
        }

        public GameEvent(string eventType, string textParam)
        {
            this.type = eventType;
            this.textParam = textParam;
        }

        public GameEvent(string eventType, bool boolParam)
        {
            this.type = eventType;
            this.boolParam = boolParam;
        }

        public GameEvent(string eventType, float floatParam)
        {
            this.type = eventType;
            this.floatParam = floatParam;
        }

        /// <summary>
        /// A double argument lands here, not in floatParam, because double has no implicit
        /// conversion to float: new GameEvent(t, 1.5) stores a boxed double in objectParam, while
        /// 1.5f sets floatParam.
        /// </summary>
        public GameEvent(string eventType, object objectParam)
        {
            this.type = eventType;
            this.objectParam = objectParam;
        }

        public GameEvent(string eventType, bool boolParam, string textParam)
        {
            this.type = eventType;
            this.boolParam = boolParam;
            this.textParam = textParam;
        }

        public GameEvent(string eventType, string textParam, object objectParam)
        {
            this.type = eventType;
            this.textParam = textParam;
            this.objectParam = objectParam;
        }

        public GameEvent(string eventType, int intParam)
        {
            this.type = eventType;
            this.intParam = intParam;
        }

        public GameEvent(string eventType, int intParam, string textParam)
        {
            this.type = eventType;
            this.intParam = intParam;
            this.textParam = textParam;
        }

        public GameEvent(string eventType, int intParam, float floatParam)
        {
            this.type = eventType;
            this.intParam = intParam;
            this.floatParam = floatParam;
        }

        public GameEvent(string eventType, int intParam, float floatParam, string textParam)
        {
            this.type = eventType;
            this.intParam = intParam;
            this.floatParam = floatParam;
            this.textParam = textParam;
        }

        public GameEvent(string eventType, bool boolParam, int intParam, string textParam)
        {
            this.type = eventType;
            this.boolParam = boolParam;
            this.intParam = intParam;
            this.textParam = textParam;
        }

        public GameEvent(string eventType, float floatParam, string textParam)
        {
            this.type = eventType;
            this.floatParam = floatParam;
            this.textParam = textParam;
        }

        public GameEvent(string eventType, object objectParam, float floatParam, string textParam)
        {
            this.type = eventType;
            this.objectParam = objectParam;
            this.floatParam = floatParam;
            this.textParam = textParam;
        }

        public GameEvent(string eventType, int intParam, string textParam, object objectParam)
        {
            this.type = eventType;
            this.intParam = intParam;
            this.textParam = textParam;
            this.objectParam = objectParam;
        }

        public GameEvent(string eventType, bool boolParam, int intParam, float floatParam, string textParam, object objectParam)
        {
            this.type = eventType;
            this.boolParam = boolParam;
            this.intParam = intParam;
            this.floatParam = floatParam;
            this.textParam = textParam;
            this.objectParam = objectParam;
        }

        /// <summary>
        /// Shallow copy: objectParam refers to the same object as the source's. A null source
        /// throws NullReferenceException on the first field read.
        /// </summary>
        public GameEvent(GameEvent gameEvent)
        {
            this.type = gameEvent.type;
            this.boolParam = gameEvent.boolParam;
            this.intParam = gameEvent.intParam;
            this.floatParam = gameEvent.floatParam;
            this.textParam = gameEvent.textParam;
            this.objectParam = gameEvent.objectParam;
        }

        /// <summary>
        /// The as cast yields null for a null argument or any non-GameEvent, and both return false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var gameEvent = obj as GameEvent;

            if (gameEvent == null)
            {
                return false;
            }

            bool check = true;

            // Strings compare by value, but objectParam compares by reference because its static
            // type is object. Two events each holding a separately boxed 5 are therefore unequal.
            // A NaN floatParam makes an event unequal even to its own copy, since NaN != NaN is
            // true.
            if (type != gameEvent.type ||
                boolParam != gameEvent.boolParam ||
                intParam != gameEvent.intParam ||
                floatParam != gameEvent.floatParam ||
                textParam != gameEvent.textParam ||
                objectParam != gameEvent.objectParam)
            {
                check = false;
            }
            return check;
        }

        public override int GetHashCode()
        {
            // Combines the same six fields Equals compares, so equal events hash alike.
            // HashCode.Combine is seeded per process, so these values should not be persisted.
            return System.HashCode.Combine(type, boolParam, intParam, floatParam, textParam, objectParam);
        }

        public override string ToString()
        {
            // The color tags are Unity rich text that highlights the type and text in the console.
            // A null text or object prints as empty brackets.
            return string.Format("[GameEvent] type[<color=lightblue>{0}</color>], bool[{1}], int[{2}], float[{3}], text[<color=green>{4}</color>], object[{5}]"
                                 , type, boolParam, intParam, floatParam, textParam, objectParam);
        }
    }
}
