// Stand-in for UnityEngine.ScriptableObject, the data assets; Resources.Load fills them from JSON.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Unity leaves this name empty.
            so.name = type.Name;
            return so;
        }
    }
}
