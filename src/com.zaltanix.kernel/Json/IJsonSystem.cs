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

        /// <summary>Adds the entries of source missing in target and populates the existing ones with the non-null values of source.</summary>
        void PopulateDictionary<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source);
    }
}
