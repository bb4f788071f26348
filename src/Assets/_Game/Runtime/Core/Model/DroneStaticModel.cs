/*
 * Holds one drone type's settings, filled from JSON by property name.
 */
using Newtonsoft.Json;

namespace zaltanix.idlecats
{
    public class DroneStaticModel
    {
        [JsonProperty]
        public string id;
        /// <summary>
        /// A 0 to 100 roll at or below this value pays cash instead of gems.
        /// </summary>
        [JsonProperty]
        public float cash_probability;

        /// <summary>
        /// Cumulative percentages per tier; min_amount and max_amount share these indices.
        /// </summary>
        [JsonProperty]
        public float[] probabilities;
        [JsonProperty]
        public float[] min_amount;
        [JsonProperty]
        public float[] max_amount;

        [JsonProperty]
        public float min_wait_time;
        [JsonProperty]
        public float max_wait_time;
        [JsonProperty]
        public float start_time;
    }
}
