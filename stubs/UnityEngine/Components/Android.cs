// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNI, AndroidJNIHelper),
// written for this project to run the game under .NET. There is no Java side: static fields and calls
// without arguments give a blank AndroidJavaObject, calls with arguments give the default value
// (so an app looked up by package name counts as not installed), and plain calls do nothing.
namespace UnityEngine
{
    public class AndroidJavaObject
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

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Result<FieldType>(className + "." + fieldName, null);
        }

        static T Result<T>(string name, object[] args)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && (args == null || args.Length == 0))
                return (T)(object)new AndroidJavaObject(name);
            if (typeof(T) == typeof(string))
                return (T)(object)"";
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNI
    {
        public static int AttachCurrentThread() { return 0; }
    }

    public static class AndroidJNIHelper
    {
        public static bool debug { get; set; }
    }
}
