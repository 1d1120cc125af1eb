// A plain stand-in for the Unity engine, which can't be had here: only the members that
// src/SuperSDK.cs calls, doing the engine's work. The JNI classes reach the Java-side stand-ins in
// this assembly, whose C# namespaces are their Java packages.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        // Nothing is ever destroyed here, so only null tests false.
        public static implicit operator bool(Object exists)
        {
            return exists != null;
        }

        // There are no scene loads here, so every object already outlives them.
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class Component : Object
    {
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        public GameObject(string name)
        {
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            // The engine calls Awake by name, private or not.
            Java.Dispatch(typeof(T), component, "Awake", new object[0]);
            return component;
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message, Object context = null)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception.GetType().Name + ": " + exception.Message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxEditor,
        Android
    }

    public static class Application
    {
        // Read-only in Unity; here the host's part (the example, a test) chooses the platform.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxEditor;
    }

    public class AndroidJavaObject
    {
        internal readonly object javaObject;

        internal AndroidJavaObject(object javaObject)
        {
            this.javaObject = javaObject;
        }

        public void Call(string methodName, params object[] args)
        {
            Java.Dispatch(javaObject.GetType(), javaObject, methodName, args);
        }
    }

    public class AndroidJavaClass
    {
        private readonly Type javaClass;

        public AndroidJavaClass(string className)
        {
            javaClass = typeof(AndroidJavaClass).Assembly.GetType(className)
                     ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Java.FromJava<T>(javaClass.GetField(fieldName).GetValue(null));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Java.FromJava<T>(Java.Dispatch(javaClass, null, methodName, args));
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }

        // How the Java side calls the interface method of that name on the proxy.
        public void Invoke(string methodName, params object[] args)
        {
            Java.Dispatch(GetType(), this, methodName, args);
        }
    }

    internal static class Java
    {
        // Calls the method of that name and argument count, handing a wrapped Java object on as
        // itself and letting what the method throws reach the caller unwrapped.
        internal static object Dispatch(Type type, object target, string methodName, object[] args)
        {
            var method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance |
                                         BindingFlags.Static)
                             .First(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(target, args.Select(a => a is AndroidJavaObject o ? o.javaObject : a).ToArray());
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static T FromJava<T>(object value)
        {
            return (T)(typeof(T) == typeof(AndroidJavaObject) && value != null ? new AndroidJavaObject(value) : value);
        }
    }
}
