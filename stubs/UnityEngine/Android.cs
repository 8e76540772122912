// Stand-in for the Unity engine: the Android Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy).
// There is no Java device here: a static call on a Java class that has a stand-in (the class of the
// same full name in the stubs, as stubs/PlatformSdk) goes to its static method of that name; any
// other call does nothing and answers the default value (null, 0, false).
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        internal string className { get; }

        public void Call(string methodName, params object[] args) { }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => default(ReturnType);
        public void CallStatic(string methodName, params object[] args) { StandIn(methodName, args); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => StandIn(methodName, args) is ReturnType r ? r : default(ReturnType);
        public FieldType Get<FieldType>(string fieldName) => default(FieldType);
        public void Set<FieldType>(string fieldName, FieldType val) { }
        public FieldType GetStatic<FieldType>(string fieldName) => default(FieldType);
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }
        public void Dispose() { }

        object StandIn(string methodName, object[] args)
        {
            MethodInfo method = typeof(AndroidJavaObject).Assembly.GetType(className)?.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
            return method == null ? null : method.Invoke(null, args);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

}
