/*
 * Wraps the Java class named by CLASS_NAME, either adopting an existing native pointer or passing
 * a GoogleApiClient to the base CreateInstance with that class name.
 */
using System;
using Google.Developers;

namespace Com.Google.Android.Gms.Games 
{
	public class Games_BaseGamesApiMethodImpl<R> : JavaObjWrapper
        where R : Com.Google.Android.Gms.Common.Api.Result
	{
        private const string CLASS_NAME = "com/google/android/gms/games/Games$BaseGamesApiMethodImpl";
		public Games_BaseGamesApiMethodImpl(IntPtr ptr) : base(ptr) {}

		public Games_BaseGamesApiMethodImpl(Com.Google.Android.Gms.Common.Api.GoogleApiClient arg_GoogleApiClient_1)
		{
			CreateInstance(CLASS_NAME, new object[] { arg_GoogleApiClient_1 });
		}
	}
}
