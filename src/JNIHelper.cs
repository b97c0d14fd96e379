/*
 * Wraps calls into Java classes through AndroidJavaClass and creates and disposes a class handle
 * for each call. Off Android every method does nothing, and the generic ones return default(T),
 * such as false or null.
 */
using System.Linq;
using UnityEngine;

public class JNIHelper
{
    public const string ACTIVITY_CLASS_NAME = "com.selrero.stackball.GameMainActivity";

    public static void CallStatic(string className, string methodName, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass temp = new AndroidJavaClass(className))
            {
                temp.CallStatic(methodName, args);
            }
        }
    }

    public static T CallStatic<T>(string className, string methodName, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass temp = new AndroidJavaClass(className))
            {

                return temp.CallStatic<T>(methodName, args);
            }
        }

        // Reached in the editor and on other platforms, where ADHelper gets false.
        return default(T);
    }

    public static void Call(string className, string methodName, object ins, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass temp = new AndroidJavaClass(className))
            {

                // The instance goes before the other arguments: ins = x with args (1, 2) sends (x,
                // 1, 2).
                temp.Call(methodName, new[] { ins }.Concat(args).ToArray());
            }
        }
    }

    public static T Call<T>(string className, string methodName, object ins, params object[] args)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass temp = new AndroidJavaClass(className))
            {
                return temp.Call<T>(methodName, new[] { ins }.Concat(args).ToArray());

            }
        }

        return default(T);
    }
}
