/*
 * Each test builds a fresh scene container and resolves web calls from it. The first checks that a
 * refused in-app purchase reports its code both on the call and on the message bus, and leaves
 * gems at their initial amount. The second points the server URL at a local listener that drops
 * every connection, and expects exactly WebCallEngine.MaxTries connections. The third uses a
 * listener that never replies and checks that three frames end quickly, with the call still
 * pending.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using zaltanix;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inapp;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.engine;
using Zaltanix.Messaging;
using Zenject;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class WebCallEngineTests
    {
        private static DiContainer Scene() { return Example.Scene.Build(new Type[0], null).Container; }

        [Fact]
        public void AnInAppNotPaidAtTheStoreIsRefusedWithItsCode()
        {
            var container = Scene();
            SyncErrorEvent syncError = null;
            container.Resolve<IMessageBus>().Subscribe<SyncErrorEvent>(e => syncError = (SyncErrorEvent)e);
            var inApp = container.Resolve<CallInApp>();
            inApp.inApp = "test_inapp";
            bool refused = false;
            // The purchase starts inside the register success callback, so it runs only once a
            // user exists; only its failure callback sets the flag.
            container.Resolve<CallUserRegister>().Call(r => inApp.Call(c => { }, c => refused = true), r => { });
            Host.RunUntil(() => refused, 5f);

            Assert.Equal(ErrorCodes.InAppNotPaid, inApp.errorCode);
            Assert.Equal(ErrorCodes.InAppNotPaid, syncError.errorCode);
            // A refused purchase must not grant anything, so gems stay at the initial amount from
            // the server's static resource data.
            Assert.Equal((int)GameServer.Server.Static("resources", "gems")["initial"], container.Resolve<UserController>().GetResourceAmount("gems"));
        }

        [Fact]
        public void AnUnreachableServerEndsInOnErrorAfterTheTries()
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint when
            // building the URL.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int connections = 0;
            // Each client is closed at once, so every try fails; Interlocked is used because the
            // test thread reads the count.
            new Thread(() => { while (true) { var client = listener.AcceptTcpClient(); Interlocked.Increment(ref connections); client.Close(); } }) { IsBackground = true }.Start();
            var container = Scene();
            container.Resolve<GameSettings>().SERVER_URL = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            var echo = container.Resolve<CallEcho>();
            bool failed = false;
            echo.Call(c => { }, c => failed = true);
            Host.RunUntil(() => failed, 5f);

            Assert.Equal(ErrorCodes.ConnectionError, echo.errorCode);
            Assert.Equal(WebCallEngine.MaxTries, connections);
        }

        [Fact]
        public void AFrameOfTheGameDoesNotWaitForAPendingAnswer()
        {
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            var container = Scene();
            var settings = container.Resolve<GameSettings>();
            settings.SERVER_URL = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/";
            // Restores the default wait, so the call stays pending for the normal time rather than
            // the scene's value.
            settings.SERVER_WAIT_MS = new GameSettings().SERVER_WAIT_MS;
            bool finished = false;
            container.Resolve<CallEcho>().Call(c => finished = true, c => finished = true);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            Host.Frames(3);

            // Three frames must end well before any answer could arrive.
            Assert.InRange(watch.ElapsedMilliseconds, 0, 2000);
            Assert.False(finished);
            silent.Stop();
        }
    }
}
