/*
 * Fetches GeoData by posting an empty JSON object to the geoip call through IWebCallEngine. The
 * reply is deserialized into GeoData for onSuccess, and onError is passed through unchanged.
 */
using System;
using zaltanix.coreserver.engine;
using zaltanix.json;
using Zenject;

namespace zaltanix.coreserver.calls
{
    public class GeoData
    {
        public string geoplugin_countryCode = "ND";
    }

    public interface ICallGeoIp
    {
        void Localize(Action<GeoData> onSuccess, Action onError);
    }

    public class CallGeoIp : ICallGeoIp
    {
        [Inject] private IWebCallEngine _webCallEngine;
        [Inject] private IJsonSystem _jsonSystem;

        public void Localize(Action<GeoData> onSuccess, Action onError)
        {
            _webCallEngine.Post("geoip", "{}", reply => onSuccess(_jsonSystem.DeserializeObject<GeoData>(reply)), onError);
        }
    }
}
