// Stand-in for the Unity engine's Animator with a plain controller that the scene gives it:
// states with a tag and a length, transitions on a trigger, a next state when a state's time
// reaches 1, StateMachineBehaviours and animation events. There is no root motion from art.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimatorState
    {
        public string name;
        public string tag = "";
        public float length = 1;
        /// <summary>The state that follows when this one's time reaches 1; none keeps it.</summary>
        public string next;
        public readonly List<Type> behaviours = new List<Type>();
        /// <summary>Methods sent to the object's components at a normalized time.</summary>
        public readonly List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();

        public void AddEvent(float normalizedTime, string function) { events.Add(new KeyValuePair<float, string>(normalizedTime, function)); }
    }

    /// <summary>The plain controller: the first state is the default one.</summary>
    public class RuntimeAnimatorController : Object
    {
        public readonly List<AnimatorState> states = new List<AnimatorState>();
        /// <summary>The float parameters' starting values; the others start at 0.</summary>
        public readonly Dictionary<string, float> floatDefaults = new Dictionary<string, float>();
        /// <summary>Trigger, from state (null for any state), to state.</summary>
        public readonly List<(string trigger, string from, string to)> transitions = new List<(string, string, string)>();

        public AnimatorState AddState(string name, float length, string tag = "", string next = null, params Type[] behaviours)
        {
            var state = new AnimatorState { name = name, length = length, tag = tag, next = next };
            state.behaviours.AddRange(behaviours);
            states.Add(state);
            return state;
        }

        public void AddTransition(string trigger, string to, string from = null) { transitions.Add((trigger, from, to)); }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash;
        public int tagHash;
        public float normalizedTime;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;

        static readonly Dictionary<(RuntimeAnimatorController, Type), StateMachineBehaviour> shared = new Dictionary<(RuntimeAnimatorController, Type), StateMachineBehaviour>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly HashSet<int> triggers = new HashSet<int>();
        Dictionary<AnimatorState, List<StateMachineBehaviour>> behaviours;
        AnimatorState current;
        float time;

        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }

        /// <summary>FNV-1a of the name.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (var ch in name)
                hash = (hash ^ ch) * 16777619;
            return (int)hash;
        }

        public float GetFloat(int id) { return floats.TryGetValue(id, out var v) ? v : 0; }
        public void SetFloat(int id, float value) { floats[id] = value; }

        /// <summary>Moves toward the value, damped over dampTime.</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            floats[id] = dampTime <= 0 ? value : value + (GetFloat(id) - value) * Mathf.Exp(-deltaTime / dampTime);
        }

        public void SetBool(int id, bool value) { bools[id] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public void SetTrigger(int id) { triggers.Add(id); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex != 0 || current == null)
                return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                fullPathHash = StringToHash("Base Layer." + current.name),
                tagHash = StringToHash(current.tag),
                normalizedTime = time
            };
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            var state = runtimeAnimatorController.states.Find(s => s.name == stateName);
            if (state != current)
                Switch(state);
            time = normalizedTime;
        }

        /// <summary>The behaviours are made when the animator loads, one each unless shared.</summary>
        void OnEnable()
        {
            if (behaviours != null || runtimeAnimatorController == null)
                return;
            behaviours = new Dictionary<AnimatorState, List<StateMachineBehaviour>>();
            foreach (var pair in runtimeAnimatorController.floatDefaults)
                floats[StringToHash(pair.Key)] = pair.Value;
            foreach (var state in runtimeAnimatorController.states)
            {
                var list = behaviours[state] = new List<StateMachineBehaviour>();
                foreach (var type in state.behaviours)
                {
                    var key = (runtimeAnimatorController, type);
                    bool isShared = type.IsDefined(typeof(SharedBetweenAnimatorsAttribute));
                    if (!isShared || !shared.TryGetValue(key, out var behaviour))
                    {
                        behaviour = (StateMachineBehaviour)Activator.CreateInstance(type);
                        Engine.Send(behaviour, "OnEnable");
                        if (isShared)
                            shared[key] = behaviour;
                    }
                    list.Add(behaviour);
                }
            }
        }

        internal void Tick(float dt)
        {
            if (behaviours == null || runtimeAnimatorController.states.Count == 0)
                return;
            if (current == null)
                Switch(runtimeAnimatorController.states[0]);
            else
            {
                float before = time;
                time += dt / current.length;
                foreach (var e in current.events)
                    if (before < e.Key && e.Key <= time)
                        Engine.SendAll(gameObject, e.Value);
            }
            foreach (var b in behaviours[current])
                b.OnStateUpdate(this, GetCurrentAnimatorStateInfo(0), 0);

            var transition = runtimeAnimatorController.transitions.Find(t =>
                triggers.Contains(StringToHash(t.trigger)) && (t.from == null || t.from == current.name));
            if (transition.to != null)
            {
                triggers.Remove(StringToHash(transition.trigger));
                Switch(runtimeAnimatorController.states.Find(s => s.name == transition.to));
            }
            else if (current.next != null && time >= 1)
                Switch(runtimeAnimatorController.states.Find(s => s.name == current.next));
            Engine.SendAll(gameObject, "OnAnimatorMove");
        }

        void Switch(AnimatorState state)
        {
            if (current != null)
                foreach (var b in behaviours[current])
                    b.OnStateExit(this, GetCurrentAnimatorStateInfo(0), 0);
            current = state;
            time = 0;
            foreach (var b in behaviours[current])
                b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }
    }
}
