// Stand-in for UnityEngine.Animator (Unity is absent): parameters, layers and state times, no animation is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        internal float floatValue;
        internal int intValue;
        internal bool boolValue;
        internal AnimatorControllerParameter Copy() { return (AnimatorControllerParameter)MemberwiseClone(); }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public float speedMultiplier { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullPathHash || h == shortNameHash; }
    }

    // The controller is what the scene declares: layers (AddLayer, each with the float parameter that drives its
    // speed, its clip length and whether it loops), parameters (AddParameter, or made by the first Set) and
    // transitions into a state when a bool or trigger parameter has a value (AddTransition).
    public class Animator : Behaviour
    {
        class Layer { public string name, speedParameter, state = ""; public float length = 1f, time; public bool loop = true; public Layer Copy() { return (Layer)MemberwiseClone(); } }
        class Transition { public int layer; public string state, parameter; public bool value; }

        static readonly List<Animator> live = new List<Animator>();
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();
        List<Layer> layers = new List<Layer> { new Layer { name = "Base Layer" } };
        List<Transition> transitions = new List<Transition>();

        public float speed { get; set; } = 1f;

        static Animator()
        {
            EngineLoop.OnEngineUpdate += StepAll;
            EngineLoop.OnReset += () => live.Clear();
        }
        public Animator() { live.Add(this); }

        protected override void OnCloned()
        {
            parameterList = parameterList.Select(p => p.Copy()).ToList();
            layers = layers.Select(l => l.Copy()).ToList();
            transitions = new List<Transition>(transitions);
            live.Add(this);
        }

        /// <summary>Unity's name hash (here FNV-1a); the name is remembered so Play(hash) finds the state.</summary>
        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            int hash = (int)h;
            hashNames[hash] = name;
            return hash;
        }

        // ---- the controller, as the scene declares it ----
        public void AddLayer(string name, string speedParameter = null, float length = 1f, bool loop = true)
        {
            Layer l = layers.FirstOrDefault(x => x.name == name);
            if (l == null) layers.Add(l = new Layer { name = name });
            l.speedParameter = string.IsNullOrEmpty(speedParameter) ? null : speedParameter;
            l.length = length > 0f ? length : 1f;
            l.loop = loop;
            if (l.speedParameter != null) Param(l.speedParameter, AnimatorControllerParameterType.Float);
        }
        public void AddParameter(string name, AnimatorControllerParameterType type) { Param(name, type); }
        /// <summary>The layer enters state when the bool or trigger parameter equals value (a trigger is then reset).</summary>
        public void AddTransition(int layer, string state, string parameter, bool value = true)
        {
            transitions.Add(new Transition { layer = layer, state = state, parameter = parameter, value = value });
            Param(parameter, AnimatorControllerParameterType.Bool);
        }

        // ---- parameters ----
        public AnimatorControllerParameter[] parameters { get { return parameterList.ToArray(); } }
        public int parameterCount { get { return parameterList.Count; } }

        AnimatorControllerParameter Find(string name) { return parameterList.FirstOrDefault(p => p.name == name); }
        AnimatorControllerParameter Param(string name, AnimatorControllerParameterType type)
        {
            AnimatorControllerParameter p = Find(name);
            // A Set call on a name never declared adds the parameter with that call's type, and an
            // existing parameter is set whatever its type; Unity instead logs that the parameter
            // does not exist, or has another type, and changes nothing.
            if (p == null) parameterList.Add(p = new AnimatorControllerParameter { name = name, type = type });
            return p;
        }
        public void SetBool(string name, bool value) { Param(name, AnimatorControllerParameterType.Bool).boolValue = value; }
        public bool GetBool(string name) { AnimatorControllerParameter p = Find(name); return p != null && p.boolValue; }
        public void SetFloat(string name, float value) { Param(name, AnimatorControllerParameterType.Float).floatValue = value; }
        public float GetFloat(string name) { AnimatorControllerParameter p = Find(name); return p != null ? p.floatValue : 0f; }
        public void SetInteger(string name, int value) { Param(name, AnimatorControllerParameterType.Int).intValue = value; }
        public int GetInteger(string name) { AnimatorControllerParameter p = Find(name); return p != null ? p.intValue : 0; }
        public void SetTrigger(string name) { Param(name, AnimatorControllerParameterType.Trigger).boolValue = true; }
        public void ResetTrigger(string name) { Param(name, AnimatorControllerParameterType.Trigger).boolValue = false; }

        // ---- layers and states ----
        public int layerCount { get { return layers.Count; } }
        public string GetLayerName(int layerIndex) { return layerIndex >= 0 && layerIndex < layers.Count ? layers[layerIndex].name : null; }
        public int GetLayerIndex(string layerName) { return layers.FindIndex(l => l.name == layerName); }
        /// <summary>
        /// Always false, because a transition in Step switches the state at once with no blend; in
        /// Unity it is true during a crossfade.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Layer l = layer < 0 ? layers[0] : layer < layers.Count ? layers[layer] : null;
            if (l == null) { Debug.LogWarning("Animator.Play: invalid layer index " + layer); return; }
            bool same = l.state == stateName;
            l.state = stateName ?? "";
            if (!float.IsNegativeInfinity(normalizedTime)) l.time = normalizedTime;
            else if (!same) l.time = 0f;
        }
        /// <summary>Hash 0 stands for the layer's current state.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Layer l = layer < 0 ? layers[0] : layer < layers.Count ? layers[layer] : null;
            // A hash that StringToHash never produced becomes its decimal text as the state name,
            // so the layer enters that unknown state; Unity logs that the state could not be found
            // and does not change state.
            string name = stateNameHash == 0 || l == null ? l?.state : hashNames.TryGetValue(stateNameHash, out string n) ? n : stateNameHash.ToString();
            Play(name, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= layers.Count) return new AnimatorStateInfo();
            Layer l = layers[layerIndex];
            return new AnimatorStateInfo
            {
                fullPathHash = StringToHash(l.name + "." + l.state), shortNameHash = StringToHash(l.state),
                normalizedTime = l.time, length = l.length, speed = 1f, speedMultiplier = Multiplier(l), loop = l.loop
            };
        }

        float Multiplier(Layer l) { return l.speedParameter != null ? GetFloat(l.speedParameter) : 1f; }

        static void StepAll(float dt)
        {
            live.RemoveAll(a => a.destroyed);
            foreach (Animator a in live.ToArray()) if (a.isActiveAndEnabled) a.Step(dt);
        }

        void Step(float dt)
        {
            foreach (Transition t in transitions)
            {
                AnimatorControllerParameter p = Find(t.parameter);
                if (t.layer < 0 || t.layer >= layers.Count || p == null || p.boolValue != t.value) continue;
                if (p.type == AnimatorControllerParameterType.Trigger) p.boolValue = false;
                else if (layers[t.layer].state == t.state) continue;
                layers[t.layer].state = t.state;
                layers[t.layer].time = 0f;
            }
            foreach (Layer l in layers)
            {
                l.time += dt * speed * Multiplier(l) / l.length;
                // A clip that does not loop holds its first or last pose: its time stays within 0..1.
                if (!l.loop) l.time = Mathf.Clamp01(l.time);
            }
        }
    }
}
