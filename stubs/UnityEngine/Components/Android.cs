// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNI, AndroidJNIHelper),
// written for this project to run the game under .NET. There is no Java side: static fields and calls
// without arguments give a blank AndroidJavaObject, calls with arguments give the default value
// (so an app looked up by package name counts as not installed), and plain calls and Dispose do nothing.
namespace UnityEngine
{
    public class AndroidJavaObject : System.IDisposable
    {
        public AndroidJavaObject(string className)
        {
        }

        public void Dispose()
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(args.Length);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Result<FieldType>(0);
        }

        static T Result<T>(int argCount)
        {
            return typeof(T) == typeof(AndroidJavaObject) && argCount == 0 ? (T)(object)new AndroidJavaObject(null) : default(T);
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
