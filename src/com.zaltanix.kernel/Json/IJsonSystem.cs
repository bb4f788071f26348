/*
 * Injectable JSON operations: serialize, deserialize, fill an existing object from text or a
 * token, and merge one dictionary into another in place.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace zaltanix.json
{
    public interface IJsonSystem
    {
        string SerializeObject(object value);
        T DeserializeObject<T>(string json);
        void PopulateObject(string json, object target);
        void PopulateObject(JToken json, object target);

        void PopulateDictionary<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source);
    }
}
