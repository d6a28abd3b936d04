// Stand-in for Unity's Android JNI bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy).
// There is no Java VM: each call is logged with its arguments and answers a default value, or a new
// stand-in object where an object is asked for.
using System;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;
        AndroidJavaProxy listener;
        bool loaded;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) => Answer(methodName, args, typeof(void));
        public T Call<T>(string methodName, params object[] args) => (T)Answer(methodName, args, typeof(T));
        public T CallStatic<T>(string methodName, params object[] args) => (T)Answer(methodName, args, typeof(T));
        public T GetStatic<T>(string fieldName) => (T)Answer(fieldName, new object[0], typeof(T));
        public void Set<T>(string fieldName, T val) => Answer(fieldName, new object[] { val }, typeof(void));
        public void Dispose() { }
        public override string ToString() => className;

        /// <summary>runOnUiThread runs its runnable at once, println prints its line, isLoaded is true once
        /// loadAd was called, and an ad that was handed a listener calls it when shown: opened, then closed.</summary>
        object Answer(string member, object[] args, Type type)
        {
            if (member == "println")
            {
                Console.WriteLine(args[0]);
                return null;
            }
            Console.WriteLine("[JNI] " + className + "." + member + "(" + string.Join(", ", args) + ")");
            if (member == "runOnUiThread")
                ((AndroidJavaRunnable)args[0])();
            if (member == "loadAd")
                loaded = true;
            if (member.StartsWith("set") && member.EndsWith("Listener"))
                listener = (AndroidJavaProxy)args[0];
            if (member == "show" && listener != null)
            {
                listener.Invoke("onRewardedVideoAdOpened", new object[0]);
                listener.Invoke("onRewardedVideoAdClosed", new object[0]);
            }
            if (type == typeof(AndroidJavaObject))
                return new AndroidJavaObject(className + "." + member);
            if (member == "isLoaded")
                return loaded;
            return type != typeof(void) && type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        /// <summary>Calls the proxy's method of that name, as Java calls the interface.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, args);
            return null;
        }

        public override string ToString() => javaInterface;
    }
}
