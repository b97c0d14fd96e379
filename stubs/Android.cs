// Stand-in for Unity's bridge to Java on an Android device, not the device: AndroidJavaClass
// reaches a stand-in Java side, where the host's part registers each class by name, and
// UnityPlayer.UnitySendMessage carries the Java side's messages back to a GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        static readonly Dictionary<string, object> classes = new Dictionary<string, object>();

        readonly object javaClass;

        /// <summary>
        /// Not a Unity member: the host's part puts a class on the stand-in Java side.
        /// </summary>
        public static void Register(string className, object javaClass)
        {
            classes[className] = javaClass;
        }

        /// <summary>
        /// An unknown class throws, as on a device.
        /// </summary>
        public AndroidJavaClass(string className)
        {
            if (!classes.TryGetValue(className, out javaClass))
            {
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            }
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return (T)Invoke(methodName, args);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The method of that name that takes as many arguments; an unknown one throws, as on a
        /// device.
        /// </summary>
        object Invoke(string methodName, object[] args)
        {
            MethodInfo method = javaClass.GetType().GetMethods().FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            return method.Invoke(javaClass, args);
        }
    }

    /// <summary>
    /// The Java side's UnityPlayer.
    /// </summary>
    public static class UnityPlayer
    {
        /// <summary>
        /// Delivered by the next frame, as on a device: each component of the live GameObject of
        /// that name that has the method gets the message.
        /// </summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            EngineLoop.messages.Add(() =>
            {
                GameObject go = GameObject.Find(objectName);
                foreach (Component component in go?.GetComponents<Component>() ?? new Component[0])
                {
                    component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, new object[] { message });
                }
            });
        }
    }
}
