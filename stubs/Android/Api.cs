// Stand-in for the Play services classes reached through JNI (com.google.android.gms.common.api).
using System;
using Google.Developers;

namespace Com.Google.Android.Gms.Common.Api
{
    public class Result : JavaObjWrapper
    {
        public Result(IntPtr ptr) : base(ptr)
        {
        }
    }

    public class GoogleApiClient : JavaObjWrapper
    {
        public GoogleApiClient(IntPtr ptr) : base(ptr)
        {
        }
    }
}
