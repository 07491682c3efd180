// Stand-in for UnityEngine.ScriptableObject.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        internal static ScriptableObject CreateInert(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }
}
