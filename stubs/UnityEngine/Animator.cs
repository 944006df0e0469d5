// Stand-in for the Unity engine: Animator with a controller that the scene gives it. The entry
// clip plays from the start, a trigger plays its clip; clip events are sent like messages to the
// animator's object.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private AnimationClip clip;
        private float clipTime;
        private float firedUpTo;
        private bool playedEntry;

        internal bool IsPlaying => clip != null && firedUpTo < clip.length;

        public void SetTrigger(string name)
        {
            // In Unity a trigger only sets a parameter that a transition reads, and an unknown
            // name logs a warning; this stub starts the trigger's clip at once and ignores unknown
            // names silently.
            if (runtimeAnimatorController != null && runtimeAnimatorController.triggers.TryGetValue(name, out var triggered))
                Play(triggered);
        }

        /// <summary>
        /// The layer index is ignored here, as this stub has a single layer.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var current = clip ?? runtimeAnimatorController?.entryClip;
            return current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = current } };
        }

        private void Play(AnimationClip next)
        {
            playedEntry = true;
            clip = next;
            clipTime = 0;
            firedUpTo = -1;
        }

        internal void Step(float deltaTime)
        {
            if (!playedEntry && runtimeAnimatorController?.entryClip != null)
                Play(runtimeAnimatorController.entryClip);
            if (!IsPlaying)
                return;
            var playing = clip;
            float from = firedUpTo;
            clipTime = firedUpTo < 0 ? 0 : clipTime + deltaTime;
            firedUpTo = clipTime;
            foreach (var animationEvent in playing.events)
            {
                if (animationEvent.time <= from || animationEvent.time > clipTime)
                    continue;
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                    Engine.Send(behaviour, animationEvent.functionName, animationEvent.intParameter);
                if (clip != playing || !gameObject.activeInHierarchy)
                    return;
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip entryClip;
        public Dictionary<string, AnimationClip> triggers = new Dictionary<string, AnimationClip>();
    }

    public class AnimationClip : Object
    {
        public float length;
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }
}
