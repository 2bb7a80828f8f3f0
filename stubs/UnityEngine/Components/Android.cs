// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNI, AndroidJNIHelper),
// written for this project to run the game under .NET. There is no Java side: static fields and calls
// without arguments give a blank AndroidJavaObject, calls with arguments give the default value
// (so an app looked up by package name counts as not installed), and plain calls do nothing.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(className + "." + methodName, args);
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(className + "." + methodName, args);
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            return Result<FieldType>(className + "." + fieldName, null);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Result<FieldType>(className + "." + fieldName, null);
        }

        public void Set<FieldType>(string fieldName, FieldType val) { }
        public void SetStatic<FieldType>(string fieldName, FieldType val) { }

        public IntPtr GetRawObject() { return IntPtr.Zero; }
        public IntPtr GetRawClass() { return IntPtr.Zero; }

        static T Result<T>(string name, object[] args)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && (args == null || args.Length == 0))
                return (T)(object)new AndroidJavaObject(name);
            if (typeof(T) == typeof(string))
                return (T)(object)"";
            return default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface) { }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
        public static int DetachCurrentThread() { return 0; }
    }

    public static class AndroidJNIHelper
    {
        public static bool debug { get; set; }
    }
}
