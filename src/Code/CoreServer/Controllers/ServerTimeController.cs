/*
 * Estimates server time in Unix seconds without a clock of its own. Each write of
 * ServerReferenceTime pairs the server's value with Unity's real-time counter, and reads add the
 * seconds elapsed since then. The constructor seeds the value from the device's UTC clock, which
 * stands until a reply sets the server's value.
 */
using System;
using UnityEngine;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Kernel;

namespace zaltanix.coreserver.controllers
{
    public class ServerTimeController : ITimeProvider
    {
        private int _serverReferenceTime;
        private float _localReferenceTime;

        public int ServerReferenceTime
        {
            get { return _serverReferenceTime; }
            set
            {
                _serverReferenceTime = value;
                _localReferenceTime = Time.realtimeSinceStartup;
            }
        }

        public ServerTimeController()
        {
            ServerReferenceTime = (int)DateTime.UtcNow.ToTimestamp();
        }

        //---------------------------------------
        // Public Methods

        public double GetTime()
        {
            // For example, a reference of 1,000,000 set at real time 50.0 gives 1,000,012.5 at
            // real time 62.5, and GetServerTimestamp truncates that to 1,000,012.
            return _serverReferenceTime + (double)(Time.realtimeSinceStartup - _localReferenceTime);
        }

        public int GetServerTimestamp()
        {
            return (int)GetTime();
        }

        public DateTime GetServerTime()
        {
            return DateTimeOffset.FromUnixTimeSeconds(GetServerTimestamp()).UtcDateTime;
        }
    }
}
