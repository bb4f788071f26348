/*
 * Sends server calls one at a time over HTTP and turns the replies into model state. Post queues a
 * request and starts it only when the queue was empty. Tick waits on the head request, then either
 * retries it or removes it, starts the next one and runs its callback. Send builds the JSON body
 * from the call's public fields plus the session. Apply reads the reply into the server clock,
 * session, call fields, user and game models, and Finish posts a SyncErrorEvent on error before
 * completing the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.controllers;
using zaltanix.json;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.coreserver.engine
{
    public class WebCallEngine : IWebCallEngine, ITickable
    {
        /// <summary>
        /// Attempts per request, counting the first one; after the third failure onFail runs.
        /// </summary>
        public const int MaxTries = 3;
        public const int RealTimeLimitMs = 10000;
        /// <summary>
        /// One shared client; an attempt still running after 10 seconds is cancelled and counts as
        /// unanswered.
        /// </summary>
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromMilliseconds(RealTimeLimitMs) };

        private class Request
        {
            public string path, body;
            public Action<string> onReply;
            public Action onFail;
            public int tries;
            public Task<string> task;
        }

        private readonly List<Request> _requests = new List<Request>();
        private string _session;

        [Inject] private GameSettings _settings;
        [Inject] private IJsonSystem _jsonSystem;
        [Inject] private IMessageBus _messageBus;
        [Inject] private UserController _userController;
        [Inject] private ServerTimeController _serverTimeController;
        [Inject] private IGameStaticModel _gameData;
        [Inject(Id = "localplayer")] private IGameDynamicModel _dynamicData;

        //---------------------------------------
        // Public Methods

        public void Post(string path, string body, Action<string> onReply, Action onFail)
        {
            _requests.Add(new Request { path = path, body = body, onReply = onReply, onFail = onFail });
            // The head of the queue is the one request in flight, so a request queued behind it
            // waits for Tick to start it.
            if (_requests.Count == 1) Start(_requests[0]);
        }

        public void Send(WebCall call)
        {
            var body = JObject.FromObject(call);
            body["session"] = _session;
            // The call's type name is the URL path, so a class named CallX is posted to
            // SERVER_URL/CallX; a transport failure finishes the call with ConnectionError.
            Post(call.GetType().Name, body.ToString(), reply => Apply(call, JObject.Parse(reply)), () => Finish(call, ErrorCodes.ConnectionError));
        }

        // One request at a time, in order, so that the server applies them as the client did.
        public void Tick()
        {
            // WaitAny returns 0 only when the head task ends within SERVER_WAIT_MS, so each pass
            // holds the frame for at most that long; on a timeout the loop stops until the next
            // tick.
            while (_requests.Count > 0 && Task.WaitAny(new Task[] { _requests[0].task }, _settings.SERVER_WAIT_MS) == 0)
            {
                Request request = _requests[0];
                // A faulted or cancelled task, for example from an HTTP error status or the
                // timeout, counts as unanswered.
                bool answered = request.task.Status == TaskStatus.RanToCompletion;
                if (!answered && request.tries < MaxTries)
                {
                    Start(request);
                    return;
                }
                _requests.RemoveAt(0);
                // The next request starts before the callback runs, so a Post made from the
                // callback only appends. If it started afterwards, a request posted into an empty
                // queue would be started twice.
                if (_requests.Count > 0) Start(_requests[0]);
                if (answered) request.onReply(request.task.Result);
                else request.onFail();
            }
        }

        //---------------------------------------
        // Private Methods

        private void Start(Request request)
        {
            request.tries++;
            string url = _settings.SERVER_URL.TrimEnd('/') + "/" + request.path;
            request.task = Task.Run(async () =>
            {
                var reply = await _http.PostAsync(url, new StringContent(request.body, Encoding.UTF8, "application/json"));
                return await reply.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
            });
        }

        private void Apply(WebCall call, JObject answer)
        {
            int error = (int)answer["errorCode"];
            // Set before the error check, so error replies also update the clock.
            _serverTimeController.ServerReferenceTime = (int)answer["serverTime"];
            if (error == ErrorCodes.None)
            {
                var data = (JObject)answer["data"];
                if (data["session"] != null) _session = (string)data["session"];
                _jsonSystem.PopulateObject(data, call);
                if (answer["user"] != null) _userController.Apply((JObject)answer["user"]);
                if (answer["gameData"] != null) _gameData.SetSections((JObject)answer["gameData"]);
                _jsonSystem.PopulateObject(answer["dynamicData"], _dynamicData);
            }
            Finish(call, error);
        }

        private void Finish(WebCall call, int error)
        {
            call.errorCode = error;
            if (error != ErrorCodes.None) _messageBus.Notify(new SyncErrorEvent { call = call.GetType().Name, errorCode = error });
            call.Finish();
        }
    }
}
