// Stand-in for UnityEngine.Events (UnityAction, UnityEvent): persistent calls (wired by a prefab or
// scene file) and run-time listeners, which Invoke calls in that order.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    // What both event kinds share. Persistent calls stand for the ones set in Unity's inspector:
    // RemoveAllListeners leaves them, and a copy made by Instantiate keeps them but not the
    // listeners added at run time.
    public abstract class UnityEventBase : IInstantiateCopy
    {
        private sealed class PersistentCall
        {
            public GameObject Receiver;
            public Action<GameObject, object[]> Call;
        }

        private List<PersistentCall> _persistent = new List<PersistentCall>();

        // Not Unity API: the prefab reader wires a file's "=>" call through this. The receiver is
        // handed to the call, so a copy made by Instantiate calls the copy of the receiver when it
        // lies inside the copied objects.
        public void AddPersistentCall(GameObject receiver, Action<GameObject, object[]> call)
        {
            _persistent.Add(new PersistentCall { Receiver = receiver, Call = call });
        }

        public abstract void RemoveAllListeners();

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall pc in _persistent.ToArray())
            {
                pc.Call(pc.Receiver, args);
            }
        }

        object IInstantiateCopy.CopyForInstantiate(Func<object, object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (PersistentCall pc in _persistent)
            {
                GameObject receiver = pc.Receiver == null ? null : (GameObject)remap(pc.Receiver);
                copy._persistent.Add(new PersistentCall { Receiver = receiver, Call = pc.Call });
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public override void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        // Listeners added or removed by a listener take effect from the next Invoke.
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in _listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public override void RemoveAllListeners()
        {
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
        }
    }
}
