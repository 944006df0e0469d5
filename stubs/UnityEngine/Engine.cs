// Stand-in for the Unity engine: the player loop. The host and the tests drive it: one frame at a
// time, with the player's input, in simulated time; Unload clears the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Action> deferred = new List<Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static bool pastEndOfFrame = true;

        internal static GameObject hovered;
        private static GameObject pressed;
        internal static bool mouseDown;

        public const float Step = 0.02f;

        public static int FrameCount { get; private set; }

        public static bool Quitting { get; internal set; }

        /// <summary>
        /// True while no animator plays a clip and no coroutine waits on time, the end of the frame
        /// or another coroutine; loops that poll every frame don't count.
        /// </summary>
        public static bool IsStill =>
            deferred.Count == 0 &&
            !components.OfType<Animator>().Any(a => a.IsPlaying && a.gameObject.activeInHierarchy) &&
            !coroutines.Any(c => !c.done && c.owner.gameObject.activeInHierarchy && (c.resumeTime > 0 || c.atEndOfFrame || c.waitFor != null));

        #region Player loop
        /// <summary>
        /// One frame: the input action, pending Starts, Updates, coroutines, animators,
        /// LateUpdates, end-of-frame coroutines, then destroys.
        /// </summary>
        public static void Frame(Action input = null)
        {
            FrameCount++;
            pastEndOfFrame = false;
            var later = deferred.ToList();
            deferred.Clear();
            later.ForEach(action => action());
            input?.Invoke();
            foreach (var behaviour in Running().Where(b => b.awoken && !b.started).ToList())
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in Running().Where(b => b.started).ToList())
                if (Running(behaviour))
                    Send(behaviour, "Update");
            RunCoroutines();
            foreach (var animator in components.OfType<Animator>().ToList())
                if (Alive(animator) && animator.enabled && animator.gameObject.activeInHierarchy)
                    animator.Step(Step);
            foreach (var behaviour in Running().Where(b => b.started).ToList())
                if (Running(behaviour))
                    Send(behaviour, "LateUpdate");
            pastEndOfFrame = true;
            RunCoroutines();
            mouseDown = false;
            var destroyed = toDestroy.ToList();
            toDestroy.Clear();
            destroyed.ForEach(DestroyNow);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Step); i++)
                Frame();
        }

        /// <summary>
        /// The pointer comes onto the object (null for none) and presses it.
        /// </summary>
        public static void Press(GameObject target)
        {
            Frame(() =>
            {
                MoveTo(target);
                pressed = target;
                mouseDown = true;
                // Unity sends mouse messages only to objects whose collider the pointer ray hits;
                // this stub sends them to any active target, collider or not.
                SendAll(target, "OnMouseDown");
            });
        }

        public static void Move(GameObject target)
        {
            Frame(() => MoveTo(target));
        }

        /// <summary>
        /// OnMouseUp goes to the object that got the press.
        /// </summary>
        public static void Release()
        {
            Frame(() =>
            {
                SendAll(pressed, "OnMouseUp");
                pressed = null;
            });
        }

        public static void Click(UI.Selectable target)
        {
            Frame(() => target.OnPointerClick());
        }

        private static void MoveTo(GameObject target)
        {
            if (ReferenceEquals(hovered, target))
                return;
            SendAll(hovered, "OnMouseExit");
            hovered = target;
            // Unity also sends OnMouseOver every frame while the pointer stays over an object;
            // this stub sends only the enter and exit messages.
            SendAll(target, "OnMouseEnter");
        }

        /// <summary>
        /// Destroys every object at once and starts the clock again, as loading a new scene would.
        /// </summary>
        public static void Unload()
        {
            foreach (var gameObject in objects.Where(o => o.transform.parent is null).ToList())
                DestroyNow(gameObject);
            coroutines.Clear();
            toDestroy.Clear();
            deferred.Clear();
            hovered = pressed = null;
            mouseDown = Quitting = false;
            FrameCount = 0;
        }

        internal static void Defer(Action action)
        {
            deferred.Add(action);
        }

        private static IEnumerable<MonoBehaviour> Running()
        {
            return components.OfType<MonoBehaviour>().Where(Running).ToList();
        }

        private static bool Running(MonoBehaviour behaviour)
        {
            return Alive(behaviour) && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static bool Alive(Object obj)
        {
            return Object.Alive(obj);
        }
        #endregion

        #region Objects
        internal static object Create(Type type)
        {
            var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            return constructor != null ? constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void Register(GameObject gameObject)
        {
            objects.Add(gameObject);
        }

        internal static void Register(Component component)
        {
            components.Add(component);
        }

        internal static IEnumerable<T> Find<T>()
        {
            return components.Where(c => Alive(c) && c.gameObject.activeInHierarchy).OfType<T>();
        }

        internal static void Awake(Component component)
        {
            if (component.awoken)
                return;
            component.awoken = true;
            if (component is MonoBehaviour)
                Send(component, "Awake");
        }

        /// <summary>
        /// No OnEnable goes out on activation here, while Unity sends it to each enabled script
        /// after its Awake.
        /// </summary>
        internal static void Activated(GameObject gameObject)
        {
            foreach (var component in gameObject.GetComponentsInChildren<Component>())
                if (Alive(component) && component.gameObject.activeInHierarchy)
                    Awake(component);
        }

        /// <summary>
        /// Coroutines of an object that is no longer active in the hierarchy stop for good.
        /// </summary>
        internal static void Deactivated()
        {
            // Unity also sends OnDisable to the enabled scripts of the deactivated objects; this
            // stub only stops their coroutines.
            StopCoroutines(c => !c.owner.gameObject.activeInHierarchy);
        }

        internal static void Destroy(Object obj)
        {
            // Unity refuses to destroy a Transform and logs an error; this stub queues a Transform
            // like any other component.
            if (Alive(obj) && !toDestroy.Contains(obj))
                toDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (!Alive(obj))
                return;
            if (obj is GameObject gameObject)
            {
                foreach (var child in gameObject.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (var component in gameObject.components.ToList())
                    DestroyComponent(component);
                gameObject.destroyed = true;
                gameObject.transform.parent = null;
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            // Unity sends OnDisable before OnDestroy to an enabled script; this stub sends
            // OnDestroy alone.
            if (component is MonoBehaviour && component.awoken)
                Send(component, "OnDestroy");
            component.destroyed = true;
            components.Remove(component);
            StopCoroutines(c => ReferenceEquals(c.owner, component));
        }
        #endregion

        #region Messages
        /// <summary>
        /// Calls the most derived method of that name, private or not, as Unity sends messages; an
        /// exception is logged and the frame goes on.
        /// </summary>
        internal static void Send(Component component, string message, int? argument = null)
        {
            var method = FindMessage(component.GetType(), message, argument.HasValue);
            if (method == null)
                return;
            var parameters = method.GetParameters();
            object[] arguments = null;
            if (parameters.Length == 1)
            {
                var type = parameters[0].ParameterType;
                // Only an int or enum parameter is filled here; Unity's animation events can also
                // pass a float, a string, an object reference or the AnimationEvent itself.
                arguments = new[] { type.IsEnum ? Enum.ToObject(type, argument ?? 0) : (object)(argument ?? 0) };
            }
            try
            {
                method.Invoke(component, arguments);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogError(exception.InnerException);
            }
        }

        private static void SendAll(GameObject gameObject, string message)
        {
            if (!Alive(gameObject) || !gameObject.activeInHierarchy)
                return;
            foreach (var component in gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(component, message);
        }

        private static MethodInfo FindMessage(Type type, string message, bool withArgument)
        {
            string key = withArgument ? message + "(int)" : message;
            if (messages.TryGetValue((type, key), out var found))
                return found;
            for (var declaring = type; found == null && declaring != null && declaring != typeof(Component); declaring = declaring.BaseType)
                found = declaring.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= (withArgument ? 1 : 0));
            return messages[(type, key)] = found;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var coroutine in coroutines.Where(which))
                coroutine.done = true;
        }

        private static void RunCoroutines()
        {
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.done || coroutine.atEndOfFrame != pastEndOfFrame || FrameCount < coroutine.resumeFrame)
                    continue;
                if (coroutine.resumeTime > Time.time + 1e-4 || (coroutine.waitFor != null && !coroutine.waitFor.done))
                    continue;
                Resume(coroutine);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void Resume(Coroutine coroutine)
        {
            bool moved;
            try
            {
                moved = coroutine.routine.MoveNext();
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                moved = false;
            }
            if (!moved)
                coroutine.done = true;
            if (coroutine.done)
                return;
            object yielded = coroutine.routine.Current;
            coroutine.resumeTime = yielded is WaitForSeconds wait ? Time.time + wait.seconds : 0;
            coroutine.atEndOfFrame = yielded is WaitForEndOfFrame;
            coroutine.waitFor = yielded as Coroutine;
            coroutine.resumeFrame = coroutine.atEndOfFrame && !pastEndOfFrame ? FrameCount : FrameCount + 1;
        }
        #endregion
    }
}
