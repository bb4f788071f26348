/*
 * Transport contract: Send takes a typed WebCall, while Post takes a raw path and body with reply
 * and failure callbacks.
 */
using System;
using zaltanix.coreserver.calls;

namespace zaltanix.coreserver.engine
{
    public interface IWebCallEngine
    {
        void Send(WebCall call);

        void Post(string path, string body, Action<string> onReply, Action onFail);
    }
}
