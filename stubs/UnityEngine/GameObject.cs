// Stand-in for UnityEngine.GameObject: the host registers its behaviours on the "MainCamera"; SendMessage calls a
// same-named method of theirs if one exists and is recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public class GameObject
    {
        private static readonly Dictionary<string, GameObject> Tagged = new Dictionary<string, GameObject>();

        public readonly List<MonoBehaviour> Components = new List<MonoBehaviour>();

        public string tag { get; private set; }

        public static GameObject FindWithTag(string tag)
        {
            GameObject found;
            if (!Tagged.TryGetValue(tag, out found))
                Tagged[tag] = found = new GameObject { tag = tag };
            return found;
        }

        public T AddComponent<T>() where T : new()
        {
            // The new component is not put in Components, so GetComponents and SendMessage miss
            // it; Unity attaches it.
            return new T();
        }

        public T[] GetComponents<T>()
        {
            return Components.OfType<T>().ToArray();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Application.Record("SendMessage " + tag + " " + methodName);
            foreach (MonoBehaviour component in Components)
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null)
                    method.Invoke(component, null);
            }
        }
    }
}
