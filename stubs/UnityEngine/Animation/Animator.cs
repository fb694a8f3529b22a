// Stand-in for UnityEngine.Animator and what goes with it (AnimatorStateInfo, RuntimeAnimatorController,
// StateMachineBehaviour, AvatarIKGoal). The animator keeps its parameters, layer weights and IK goals; its state graph
// is only the controller's trigger transitions, so each layer stays in its state (the unnamed entry state from the animator's creation) until Play or one of
// the controller's trigger transitions moves it, calling OnStateExit and OnStateEnter on the animator's own copies of
// its controller's StateMachineBehaviours. A state lasts one second; its normalized time runs with Time.time; a state
// with a clip sends the clip's events to the object as its time passes them, then goes back to the entry state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : MonoBehaviour
    {
        RuntimeAnimatorController controller;
        [NonSerialized] readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<int, float> layerWeights = new Dictionary<int, float> { { 0, 1f } };
        [NonSerialized] readonly Dictionary<int, KeyValuePair<string, float>> states = new Dictionary<int, KeyValuePair<string, float>>();
        [NonSerialized] readonly Vector3[] ikPositions = new Vector3[4];
        [NonSerialized] readonly Quaternion[] ikRotations = new Quaternion[4];
        [NonSerialized] readonly float[] ikPositionWeights = new float[4], ikRotationWeights = new float[4];
        [NonSerialized] readonly float created = Time.time;
        [NonSerialized] List<StateMachineBehaviour> behaviours;
        [NonSerialized] Vector3 lookAtPosition;
        [NonSerialized] float lookAtWeight;
        [NonSerialized] float updated;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; behaviours = null; }
        }
        public int layerCount { get { return controller != null ? controller.layerCount : 0; } }

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out float v) ? v : 0f; }
        public void SetBool(string name, bool value) { parameters[name] = value ? 1f : 0f; }
        public bool GetBool(string name) { return GetFloat(name) != 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        // Without transitions nothing consumes a trigger: it stays set.
        public void SetTrigger(string name) { parameters[name] = 1f; }

        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[(int)goal] = goalPosition; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { ikRotations[(int)goal] = goalRotation; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikPositionWeights[(int)goal] = value; }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return ikPositionWeights[(int)goal]; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ikRotationWeights[(int)goal] = value; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f) { lookAtWeight = weight; }

        // Playback mode (StartPlayback of recorded frames) does not exist here, so there is nothing to stop.
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            KeyValuePair<string, float> s = State(layerIndex);
            return new AnimatorStateInfo(s.Key, Time.time - s.Value);
        }

        KeyValuePair<string, float> State(int layer)
        {
            return states.TryGetValue(layer, out KeyValuePair<string, float> s) ? s : new KeyValuePair<string, float>("", created);
        }

        // Moves a layer (-1: the first) into the named state, normalizedTime into it.
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            if (layer < 0) layer = 0;
            foreach (StateMachineBehaviour b in Behaviours()) b.OnStateExit(this, GetCurrentAnimatorStateInfo(layer), layer);
            states[layer] = new KeyValuePair<string, float>(stateName, Time.time - normalizedTime * AnimatorStateInfo.StateLength);
            foreach (StateMachineBehaviour b in Behaviours()) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(layer), layer);
        }

        void Update()
        {
            if (controller == null) return;
            foreach (var t in controller.transitions)
                if (GetFloat(t.trigger) != 0f && (t.condition == null || GetBool(t.condition)) && State(t.layer).Key == "")
                {
                    parameters[t.trigger] = 0f;
                    Play(t.state, t.layer);
                }
            foreach (KeyValuePair<int, KeyValuePair<string, float>> s in states.ToArray())
                if (controller.clips.TryGetValue(s.Value.Key, out AnimationClip clip))
                {
                    float from = updated - s.Value.Value, to = Time.time - s.Value.Value;
                    foreach (AnimationEvent e in clip.events)
                        if (e.time > from && e.time <= to) SendMessage(e.functionName, null, SendMessageOptions.DontRequireReceiver);
                    if (to >= AnimatorStateInfo.StateLength) Play("", s.Key);
                }
            updated = Time.time;
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour { return Behaviours().OfType<T>().FirstOrDefault(); }

        List<StateMachineBehaviour> Behaviours()
        {
            if (behaviours == null)
                behaviours = controller == null ? new List<StateMachineBehaviour>() : controller.behaviours.Select(Instantiate).ToList();
            return behaviours;
        }
    }

    public struct AnimatorStateInfo
    {
        internal const float StateLength = 1f;
        readonly string stateName;

        internal AnimatorStateInfo(string stateName, float elapsed)
        {
            this.stateName = stateName ?? "";
            normalizedTime = elapsed / StateLength;
        }

        public float normalizedTime { get; }
        // A name matches with or without its layer ("Base Layer.Idle" or "Idle").
        public bool IsName(string name) { return !string.IsNullOrEmpty(stateName) && (name == stateName || name.EndsWith("." + stateName)); }
    }

    // Stands in for a controller asset: the stand-in reads from it the number of layers, the state machine behaviours
    // that each animator using it gets copies of, the transitions out of a layer's entry state on a trigger (with a bool
    // parameter that must be true, or null) and the clips of states (the host fills them; a placeholder has one layer,
    // none).
    public class RuntimeAnimatorController : Object
    {
        public int layerCount = 1;
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public readonly List<(string trigger, string condition, int layer, string state)> transitions = new List<(string, string, int, string)>();
        public readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
}
