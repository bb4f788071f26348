/*
 * Base for typed server calls. Call stores the callbacks, resets errorCode and hands the call
 * object to the injected engine. The engine later sets errorCode and invokes Finish. On success
 * Finish runs the OnSucceeded hook, then only the matching callback, passing the call itself so
 * the caller reads the result fields filled into it.
 */
using System;
using Newtonsoft.Json;
using zaltanix.corebase;
using zaltanix.coreserver.engine;
using Zenject;

namespace zaltanix.coreserver.calls
{
    public abstract class WebCall
    {
        /// <summary>
        /// Excluded from JSON, so neither this field nor dynamicData goes into the request body the
        /// engine builds from the call.
        /// </summary>
        [JsonIgnore] public int errorCode;
        [JsonIgnore, Inject(Id = "localplayer")] public IGameDynamicModel dynamicData;
        [Inject] protected IWebCallEngine _webCallEngine;

        internal abstract void Finish();
    }

    public abstract class WebCall<T> : WebCall where T : WebCall<T>
    {
        private Action<T> _onSuccess;
        private Action<T> _onError;

        public void Call(Action<T> onSuccess, Action<T> onError)
        {
            _onSuccess = onSuccess;
            _onError = onError;
            errorCode = ErrorCodes.None;
            _webCallEngine.Send(this);
        }

        internal override void Finish()
        {
            if (errorCode == ErrorCodes.None) OnSucceeded();
            var callback = errorCode == ErrorCodes.None ? _onSuccess : _onError;
            // A null callback is skipped, so either one may be omitted.
            if (callback != null) callback((T)this);
        }

        protected virtual void OnSucceeded() { }
    }
}
