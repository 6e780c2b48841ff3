// Stand-in for UnityEngine.Events: UnityEvent keeps the listeners a scene wires (persistent, as the
// editor saves them) apart from those added at run time, which RemoveAllListeners clears.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> persistent = new List<UnityAction>();
        List<UnityAction> runtime = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            runtime.Add(call);
        }

        public void RemoveAllListeners()
        {
            runtime.Clear();
        }

        /// <summary>
        /// Wires a call as the scene file would; it stays through RemoveAllListeners.
        /// </summary>
        public void AddPersistentListener(UnityAction call)
        {
            persistent.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in persistent.ToArray()) call();
            foreach (UnityAction call in runtime.ToArray()) call();
        }

        /// <summary>
        /// The copy Instantiate makes: persistent calls only, retargeted to the copied objects.
        /// </summary>
        internal UnityEvent CloneFor(Dictionary<Object, Object> map)
        {
            UnityEvent copy = (UnityEvent)MemberwiseClone();
            copy.persistent = new List<UnityAction>();
            copy.runtime = new List<UnityAction>();
            foreach (UnityAction call in persistent)
            {
                copy.persistent.Add(call.Target is Object o && map.TryGetValue(o, out Object mapped)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), mapped, call.Method)
                    : call);
            }
            return copy;
        }
    }
}
