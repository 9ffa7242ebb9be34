// Part of the Unity engine stand-in: AndroidJavaClass/AndroidJavaObject, reaching the C# stand-ins of the Java classes in stubs/.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal readonly object value;

        internal AndroidJavaObject(object value) => this.value = value;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly Type _type;

        public AndroidJavaClass(string className) : base(null)
        {
            // Resolves the name to a C# type in this assembly rather than to a Java class through
            // JNI, and a missing one throws a plain Exception.
            _type = typeof(AndroidJavaClass).Assembly.GetType(className) ?? throw new Exception("java.lang.ClassNotFoundException: " + className);
        }

        public void CallStatic(string methodName, params object[] args) => Call(methodName, args);

        public T CallStatic<T>(string methodName, params object[] args) => Wrap<T>(Call(methodName, args));

        public T GetStatic<T>(string fieldName) =>
            Wrap<T>((_type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static) ?? throw new Exception("java.lang.NoSuchFieldError: " + fieldName)).GetValue(null));

        private object Call(string name, object[] args)
        {
            var m = _type.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length)
                ?? throw new Exception("java.lang.NoSuchMethodError: " + _type.FullName + "." + name);
            return m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, args.Select(a => a is AndroidJavaObject j ? j.value : a).ToArray(), null);
        }

        private static T Wrap<T>(object v) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(v) : (T)v;
    }
}
