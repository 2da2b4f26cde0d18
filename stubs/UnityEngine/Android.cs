// A stand-in for the Unity engine's Java bridge, standing for the Android device and its ad plugin:
// every call is recorded and printed. Written from the game's callers; not Unity's own code.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// Every call made through the bridge: the class and method, and the arguments.
        /// </summary>
        public static readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();

        protected readonly string className;

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        object Record(string method, object[] args)
        {
            calls.Add(new KeyValuePair<string, object[]>(className + "." + method, args));
            Debug.Log("java " + className + "." + method + "(" + string.Join(", ", args) + ")");
            return null;
        }

        /// <summary>
        /// The activity answers getPackageName with the app's identifier; an object method gives
        /// an object.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName == "getPackageName")
            {
                return (T)(object)Application.identifier;
            }
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + methodName + "()") : default;
        }

        public void CallStatic(string methodName, params object[] args) => Record(methodName, args);

        public T GetStatic<T>(string fieldName)
        {
            Record(fieldName, new object[0]);
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>
    /// A C# object that Java calls back through its interface: Invoke calls the method of that name.
    /// </summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, args);
            return null;
        }

        public override string ToString() => javaInterface;
    }
}
