// Part of the plain stand-in for the Unity engine's API (Unity is not here): an animator that moves
// between the named states of a controller the host describes. There are no clips: a state lasts
// `length` seconds. A state entered by a trigger or Play goes back to the default state when it
// ends; one entered by a bool is entered again each `length` seconds while the bool stays true and
// left when it turns false. Entering a state calls OnStateEnter of its behaviours, leaving it
// OnStateExit; each animator has its own copies of those behaviours.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimatorState
    {
        public string name;
        public float length = 1f;
        public string trigger;      // the trigger that enters it
        public string boolParameter; // the bool that holds it
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public class RuntimeAnimatorController : Object
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        public string defaultState;
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour, IFrameStep
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<AnimatorState, List<StateMachineBehaviour>> copies = new Dictionary<AnimatorState, List<StateMachineBehaviour>>();
        AnimatorState current;
        float timeInState;

        IEnumerable<AnimatorState> States => runtimeAnimatorController?.states ?? Enumerable.Empty<AnimatorState>();
        AnimatorState Named(string name) => States.FirstOrDefault(s => s.name == name);

        public void SetFloat(string name, float value) => floats[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            if (!isActiveAndEnabled) return;
            if (value && current?.boolParameter != name && States.FirstOrDefault(s => s.boolParameter == name) is AnimatorState s) Enter(s);
            else if (!value && current?.boolParameter == name) Enter(Named(runtimeAnimatorController.defaultState));
        }
        public void SetTrigger(string name)
        {
            if (isActiveAndEnabled && States.FirstOrDefault(s => s.trigger == name) is AnimatorState s) Enter(s);
        }
        public void Stop() { }
        public void Play(string stateName) => Play(stateName, -1);
        public void Play(string stateName, int layer)
        {
            if (!isActiveAndEnabled) return;
            AnimatorState s = Named(stateName);
            if (s == null) Debug.LogWarning("Animator.Play: state '" + stateName + "' could not be found.");
            else Enter(s);
        }

        AnimatorStateInfo Info(AnimatorState s) => new AnimatorStateInfo
        {
            stateName = s?.name, length = s?.length ?? 0f,
            normalizedTime = s == null || s.length <= 0f ? 0f : timeInState / s.length
        };

        List<StateMachineBehaviour> Behaviours(AnimatorState s)
        {
            if (s == null) return new List<StateMachineBehaviour>();
            if (!copies.TryGetValue(s, out var list)) copies[s] = list = s.behaviours.Select(Clone.Copy).ToList();
            return list;
        }

        void Enter(AnimatorState next)
        {
            AnimatorState previous = current;
            if (previous != null) foreach (var b in Behaviours(previous)) b.OnStateExit(this, Info(previous), 0);
            current = next;
            timeInState = 0f;
            if (next != null) foreach (var b in Behaviours(next)) b.OnStateEnter(this, Info(next), 0);
        }

        void IFrameStep.Step(float deltaTime)
        {
            if (current == null && runtimeAnimatorController?.defaultState != null) Enter(Named(runtimeAnimatorController.defaultState));
            if ((current == null || current.name == runtimeAnimatorController.defaultState) && States.FirstOrDefault(s => s.boolParameter != null && GetBool(s.boolParameter)) is AnimatorState held) Enter(held);
            if (current == null) return;
            timeInState += deltaTime * speed;
            if (current.length <= 0f || timeInState < current.length) return;
            if (current.boolParameter != null && GetBool(current.boolParameter)) Enter(current);
            else if (current.name != runtimeAnimatorController.defaultState) Enter(Named(runtimeAnimatorController.defaultState));
            else timeInState = 0f;
        }

        // Like Unity, the animator starts over from its default state and parameters when enabled again.
        internal override void EngineDisable() { current = null; timeInState = 0f; bools.Clear(); floats.Clear(); ints.Clear(); }
    }
}
