/*
 * Implements IJsonSystem with Json.NET; the dictionary merge keeps existing object values and
 * updates their fields instead of replacing them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace zaltanix.json
{
    public class JsonSystem : IJsonSystem
    {
        /// <summary>
        /// Drops null members when a source value is reserialized, so they don't blank fields of
        /// the existing object.
        /// </summary>
        private static readonly JsonSerializerSettings _ignoreNulls = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        //---------------------------------------
        // Public Methods

        public string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        public void PopulateObject(string json, object target)
        {
            JsonConvert.PopulateObject(json, target);
        }

        public void PopulateObject(JToken json, object target)
        {
            using (JsonReader reader = json.CreateReader())
            {
                JsonSerializer.CreateDefault().Populate(reader, target);
            }
        }

        public void PopulateDictionary<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
        {
            // A null source leaves target unchanged.
            if (source == null)
            {
                return;
            }
            foreach (KeyValuePair<TKey, TValue> pair in source)
            {
                TValue existing;
                // Existing object values are updated: existing {templateId "sword", level 3}
                // merged with source {templateId null, level 4} gives {templateId "sword", level
                // 4}; values whose TypeCode is not Object, such as strings and numbers, null
                // values and new keys are assigned directly, so a null source value does
                // overwrite.
                if (target.TryGetValue(pair.Key, out existing) && existing != null && pair.Value != null && Type.GetTypeCode(existing.GetType()) == TypeCode.Object)
                {
                    JsonConvert.PopulateObject(JsonConvert.SerializeObject(pair.Value, _ignoreNulls), existing);
                }
                else
                {
                    target[pair.Key] = pair.Value;
                }
            }
        }
    }
}
