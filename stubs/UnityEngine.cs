// Stand-in for Unity's UnityEngine and UnityEngine.Networking.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public float sqrMagnitude => x * x + y * y + z * z;

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3 { x = a.x - b.x, y = a.y - b.y, z = a.z - b.z };
        }
    }

    public class Object
    {
        private static readonly List<Object> live = new List<Object>();

        public Object()
        {
            live.Add(this);
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = live.Where(type.IsInstanceOfType).ToArray();
            Object[] result = (Object[])Array.CreateInstance(type, found.Length);
            found.CopyTo(result, 0);
            return result;
        }

        /// <summary>
        /// Removal happens at once here, whereas Unity delays Destroy until after the current
        /// Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            live.RemoveAll(o => o == obj || (o as Component)?.gameObject == obj);
        }
    }

    public class GameObject : Object
    {
        public Transform transform { get; } = new Transform();
    }

    public class Transform
    {
        public Vector3 position;
    }

    public class Component : Object
    {
        /// <summary>
        /// Each component gets its own GameObject here, whereas Unity lets components share one.
        /// </summary>
        public GameObject gameObject { get; } = new GameObject();

        public Transform transform => gameObject.transform;
    }

    public class MonoBehaviour : Component
    {
    }
}

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        public static bool active;
    }
}
