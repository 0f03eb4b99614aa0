// Stand-in for Unity's UnityEngine.Animator, StateMachineBehaviour, AnimatorStateInfo and AvatarIKGoal:
// parameters by name or StringToHash id, layer weights and IK goals are kept; nothing is animated. A
// state machine's callbacks are the host's to call, as Unity's Animator would.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }

    public struct AnimatorStateInfo { }

    // Unity derives it from ScriptableObject.
    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        // Instantiate copies these, so values set on a prefab act as its controller's defaults.
        Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        Dictionary<int, bool> m_Bools = new Dictionary<int, bool>(); // bools and triggers
        Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
        Vector3[] m_IKPos = new Vector3[4];
        Quaternion[] m_IKRot = new Quaternion[4];
        float[] m_IKPosWeight = new float[4];
        float[] m_IKRotWeight = new float[4];

        // CRC-32 of the UTF-8 name, as Unity hashes names.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return (int)~crc;
        }

        static T Get<T>(Dictionary<int, T> d, int id) { T v; return d.TryGetValue(id, out v) ? v : default(T); }

        /// <summary>
        /// Any id or name is accepted and stored, and an id that was never set reads as 0 or false
        /// with no message; Unity only knows the parameters its controller defines, and it warns
        /// when a parameter does not exist.
        /// </summary>
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public float GetFloat(int id) { return Get(m_Floats, id); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }

        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public int GetInteger(int id) { return Get(m_Ints, id); }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }

        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public bool GetBool(int id) { return Get(m_Bools, id); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }

        /// <summary>
        /// Triggers share the bool store, so GetBool reads them, and a trigger stays true until
        /// ResetTrigger; Unity consumes a trigger when a transition uses it.
        /// </summary>
        public void SetTrigger(int id) { m_Bools[id] = true; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Bools[id] = false; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }

        // The base layer weighs 1 and the others 0 until set.
        public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex)
        {
            float w; return m_LayerWeights.TryGetValue(layerIndex, out w) ? w : (layerIndex == 0 ? 1f : 0f);
        }

        /// <summary>
        /// Goals can be set and read at any time and keep their values; Unity expects IK to be set
        /// in OnAnimatorIK and warns otherwise.
        /// </summary>
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_IKPos[(int)goal] = goalPosition; }
        public Vector3 GetIKPosition(AvatarIKGoal goal) { return m_IKPos[(int)goal]; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { m_IKRot[(int)goal] = goalRotation; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) { return m_IKRot[(int)goal]; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_IKPosWeight[(int)goal] = Mathf.Clamp01(value); }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return m_IKPosWeight[(int)goal]; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { m_IKRotWeight[(int)goal] = Mathf.Clamp01(value); }
        public float GetIKRotationWeight(AvatarIKGoal goal) { return m_IKRotWeight[(int)goal]; }
    }
}
