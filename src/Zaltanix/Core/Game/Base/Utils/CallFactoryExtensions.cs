/*
 * Creates a call from the factory, lets fill set its fields, then sends it; both callbacks may be
 * null.
 */
using System;

namespace zaltanix.coreserver.calls
{
    public static class CallFactoryExtensions
    {
        public static void Send<T>(this CallFactory callFactory, Action<T> fill, Action<T> onSuccess = null, Action<T> onError = null) where T : WebCall<T>
        {
            T call = callFactory.Create<T>();
            fill(call);
            call.Call(onSuccess, onError);
        }
    }
}
