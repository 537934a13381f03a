// Stand-in for the Unity engine's Animator (UnityEngine): parameters, and a small state machine that the
// example sets up in place of an animator controller: states holding StateMachineBehaviours, left through
// transitions on a parameter or at the end of the state's length.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        private class State
        {
            public string m_name;
            public float m_length;
            public StateMachineBehaviour[] m_behaviours;
        }

        private class Transition
        {
            public string[] m_from;
            public string m_to, m_parameter;
            public bool m_value;
        }

        private readonly Dictionary<string, bool> m_parameters = new Dictionary<string, bool>();
        private readonly HashSet<string> m_triggers = new HashSet<string>();
        private readonly List<State> m_states = new List<State>();
        private readonly List<Transition> m_transitions = new List<Transition>();
        private State m_current;
        private float m_stateTime;

        public float speed { get; set; } = 1;

        /// <summary>The state now playing, null before the first frame.</summary>
        public string CurrentState => m_current?.m_name;

        public void SetBool(string name, bool value) => m_parameters[name] = value;
        public bool GetBool(string name) => m_parameters.TryGetValue(name, out bool value) && value;

        /// <summary>A trigger stays set until a transition on it is taken.</summary>
        public void SetTrigger(string name)
        {
            m_parameters[name] = true;
            m_triggers.Add(name);
        }

        public void Play(string stateName)
        {
            State state = m_states.Find(s => s.m_name == stateName);
            if (state != null)
                Enter(state);
        }

        /// <summary>The first state added is the one the animator starts in.</summary>
        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours) =>
            m_states.Add(new State { m_name = name, m_length = length, m_behaviours = behaviours });

        /// <summary>From any of the space-separated states, when the parameter has the value, or at the end of the state's length when there is no parameter.</summary>
        public void AddTransition(string from, string to, string parameter, bool value = true) =>
            m_transitions.Add(new Transition { m_from = from.Split(' '), m_to = to, m_parameter = parameter, m_value = value });

        /// <summary>Each frame: the first transition that holds is taken, then the state's behaviours update.</summary>
        internal void Tick(float deltaTime)
        {
            if (m_current == null && m_states.Count > 0)
                Enter(m_states[0]);
            Transition transition = m_transitions.FirstOrDefault(t => m_current != null && t.m_from.Contains(m_current.m_name) &&
                (t.m_parameter == null ? m_stateTime >= m_current.m_length : GetBool(t.m_parameter) == t.m_value));
            if (transition != null)
            {
                if (transition.m_parameter != null && m_triggers.Remove(transition.m_parameter))
                    m_parameters[transition.m_parameter] = false;
                Enter(m_states.Find(s => s.m_name == transition.m_to));
            }
            m_stateTime += deltaTime * speed;
            foreach (StateMachineBehaviour behaviour in m_current?.m_behaviours ?? new StateMachineBehaviour[0])
                behaviour.OnStateUpdate(this, default(AnimatorStateInfo), 0);
        }

        private void Enter(State state)
        {
            if (m_current != null)
            {
                foreach (StateMachineBehaviour behaviour in m_current.m_behaviours)
                    behaviour.OnStateExit(this, default(AnimatorStateInfo), 0);
            }
            m_current = state;
            m_stateTime = 0;
            foreach (StateMachineBehaviour behaviour in state.m_behaviours)
                behaviour.OnStateEnter(this, default(AnimatorStateInfo), 0);
        }
    }
}
