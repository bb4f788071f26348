/*
 * Plain definitions filled from static data sections: offers granting up to two resource amounts,
 * inventory sizes, configuration flags and asset bundle locations whose derived values are parsed
 * from their stored strings on every read.
 */
using Newtonsoft.Json;

namespace zaltanix.corebase
{
    public class InAppStaticModel
    {
        public string id;
        public string sku;
        public string icon;
        public string featured;
        public double pseudoprice;
        public string resource1;
        public int amount1;
        public string resource2;
        public int amount2;

        public string GetResourceType(int index)
        {
            // Index 0 selects the first resource and any other index, 1 but also 2 or -1, the
            // second.
            return index == 0 ? resource1 : resource2;
        }

        public int GetResourceAmount(int index)
        {
            // Uses the same index rule, so the type and amount for one index always belong
            // together.
            return index == 0 ? amount1 : amount2;
        }
    }

    public class InGameStaticModel
    {
        public int amount;
    }

    public class LevelingStaticModel { }

    public class ItemStaticModel
    {
        public string id;
    }

    public class InventoryStaticModel
    {
        public int slots;
    }

    public class ConfigurationStaticModel
    {
        public bool show_offerwall;
        public double min_money_show_offerwall;
        public int video_wait_time;
    }

    public class GachaSpinStaticModel { }

    public class BundleModel
    {
        public string name;
        public string url;
        public string hash;
        public string crc;

        public BundleModel(string name, string url, string hash, string crc)
        {
            this.name = name;
            this.url = url;
            this.hash = hash;
            this.crc = crc;
        }

        /// <summary>
        /// Trailing slashes on url are trimmed before one is added: "cdn/bundles/" with name "ui"
        /// gives "cdn/bundles/ui".
        /// </summary>
        [JsonIgnore] public string URL { get { return url.TrimEnd('/') + "/" + name; } }
        [JsonIgnore] public UnityEngine.Hash128 HASH { get { return UnityEngine.Hash128.Parse(hash); } }
        /// <summary>
        /// uint.Parse with the invariant culture throws on a negative, non-numeric or too large
        /// crc.
        /// </summary>
        [JsonIgnore] public uint CRC { get { return uint.Parse(crc, System.Globalization.CultureInfo.InvariantCulture); } }
    }
}
