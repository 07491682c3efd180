// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent listener lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>A listener set in a prefab: a parameterless method (or, in mode 3, a method taking the stored int) of the target, or of the target's component of the named type.</summary>
    [Serializable]
    internal class PersistentCall
    {
        private const int IntMode = 3;

        [SerializeField]
        private Object m_Target;
        [SerializeField]
        private string m_TargetAssemblyTypeName;
        [SerializeField]
        private string m_MethodName;
        [SerializeField]
        private int m_Mode;
        [SerializeField]
        private ArgumentCache m_Arguments;

        internal void Invoke()
        {
            GameObject owner = m_Target as GameObject ?? (m_Target as Component)?.gameObject;
            Object target = owner != null && !string.IsNullOrEmpty(m_TargetAssemblyTypeName) ? owner.GetComponent(Serializer.ResolveType(m_TargetAssemblyTypeName)) : m_Target;
            // Every mode other than 3 is called with no arguments here, while Unity also passes a
            // stored object, float, string or bool, or the event's own argument.
            bool intCall = m_Mode == IntMode;
            target.GetType().GetMethod(m_MethodName, intCall ? new[] { typeof(int) } : Type.EmptyTypes).Invoke(target, intCall ? new object[] { m_Arguments.m_IntArgument } : null);
        }
    }

    /// <summary>The argument a persistent call passes.</summary>
    [Serializable]
    internal class ArgumentCache
    {
        [SerializeField]
        internal int m_IntArgument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> listeners = new List<Delegate>();

        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        protected void InvokePersistentCalls()
        {
            m_PersistentCalls.ForEach(call => call.Invoke());
        }

        protected void Add(Delegate call)
        {
            listeners.Add(call);
        }

        protected void Remove(Delegate call)
        {
            // Only the last matching entry is removed here, while Unity removes every listener
            // that matches.
            int index = listeners.LastIndexOf(call);
            if (index >= 0)
            {
                listeners.RemoveAt(index);
            }
        }

        protected IEnumerable<T> Calls<T>() where T : Delegate
        {
            foreach (Delegate call in listeners.ToArray())
            {
                yield return (T)call;
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (UnityAction call in Calls<UnityAction>())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            // Listeners set in a prefab are not called here, unlike Unity, which also runs them
            // for a one-argument event.
            foreach (UnityAction<T0> call in Calls<UnityAction<T0>>())
            {
                call(arg0);
            }
        }
    }
}
