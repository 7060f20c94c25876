// Stands in for the Unity engine's Android bridge (UnityEngine.AndroidJNIModule). There is no Java VM
// here: creating a Java class or object throws, as the callers' try/catch expect.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new PlatformNotSupportedException("No Java VM: " + className + " is not available outside Android.");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException("No Java VM.");
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            throw new PlatformNotSupportedException("No Java VM.");
        }

        public T GetStatic<T>(string fieldName)
        {
            throw new PlatformNotSupportedException("No Java VM.");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class AndroidJNI
    {
        public static int PushLocalFrame(int capacity)
        {
            throw new PlatformNotSupportedException("No Java VM.");
        }

        public static IntPtr PopLocalFrame(IntPtr ptr)
        {
            throw new PlatformNotSupportedException("No Java VM.");
        }
    }
}
