using System;
using zaltanix.coreserver.calls;

namespace zaltanix.coreserver.engine
{
    public interface IWebCallEngine
    {
        /// <summary>Posts the call to the game's server; during a later frame applies its answer and calls it back.</summary>
        void Send(WebCall call);

        /// <summary>Posts the body to a path of the game's server, retrying up to the maximum of tries; calls back during a later frame.</summary>
        void Post(string path, string body, Action<string> onReply, Action onFail);
    }
}
