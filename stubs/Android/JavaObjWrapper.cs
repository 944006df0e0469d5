// Stand-in for the Android JNI bridge (Google.Developers.JavaObjWrapper): there is no JVM here, so a
// wrapper keeps the raw pointer, or the class name and arguments that CreateInstance was given.
using System;

namespace Google.Developers
{
    public class JavaObjWrapper
    {
        protected JavaObjWrapper()
        {
        }

        public JavaObjWrapper(IntPtr rawObject)
        {
            RawObject = rawObject;
        }

        public IntPtr RawObject { get; private set; }
        public string ClassName { get; private set; }
        public object[] Args { get; private set; }

        public void CreateInstance(string className, object[] args)
        {
            ClassName = className;
            Args = args;
        }
    }
}
