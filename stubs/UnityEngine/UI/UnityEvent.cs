// Stand-in for Unity's UnityEngine.Events: UnityAction and UnityEvent (listeners added at run time,
// called in order by Invoke).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> m_Calls;

        public void AddListener(UnityAction call) { (m_Calls ?? (m_Calls = new List<UnityAction>())).Add(call); }

        public void Invoke()
        {
            if (m_Calls == null) return;
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }
}
