/*
 * Checks that a dictionary property can merge successive JSON payloads into existing entries
 * instead of replacing them. Start populates one ResultTest three times with Json.NET and asserts
 * after each pass: first the entry "uno" is created, then a partial payload changes only its
 * value2, then a payload with a new key "dos" adds it and leaves "uno" alone. The merge happens in
 * the data setter, which Json.NET calls with a freshly built dictionary for each payload.
 */
using zaltanix.coreserver.engine;
using zaltanix.corebase.user;
using zaltanix.kernel;
using UnityEngine;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.util;
using Newtonsoft.Json;
using Zaltanix.Game;
using System.Collections.Generic;
using zaltanix.buildings;
using zaltanix.staticdata.third;


[IntegrationTest.DynamicTest("TestWebEngine")]
[IntegrationTest.Timeout(30)]
public class TestDeserializerJson : MonoBehaviour
{

    class ComplexData
    {
        public string value;
        public string value2;

    }

    class ResultTest
    {

        private Dictionary<string, ComplexData> _data = new Dictionary<string, ComplexData>();


        /// <summary>
        /// Replace makes Json.NET build a new dictionary from the payload and hand it to the
        /// setter, rather than adding into the getter's dictionary, which would overwrite whole
        /// entries.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, ComplexData> data {
            get {
                return _data;
            }
            set {              
                // Keys not yet present are stored as given; an existing entry is updated in place
                // by reserialising the incoming object without its null fields and populating the
                // stored object from that.
                foreach (KeyValuePair<string, ComplexData> pair in value) {
                    if (!_data.ContainsKey(pair.Key)){
                        _data[pair.Key] = pair.Value;
                    } else {
                        // For the second payload the incoming object has value null and value2
                        // "valor nuevo", which serialises to only value2, so the stored value
                        // stays "valor 1".
                        JsonConvert.PopulateObject(
                            JsonConvert.SerializeObject(
                                pair.Value, 
                                (new JsonSerializerSettings{NullValueHandling = NullValueHandling.Ignore})
                            ), 
                            _data[pair.Key]
                        );
                    }
                }
            }
        }
    }

    void Start() {

        ResultTest result = new ResultTest();
        string json =  "{ 'data' : { 'uno' : { 'value' : 'valor 1', 'value2' : 'valor 2' } } }";
        JsonConvert.PopulateObject(json, result);

        IntegrationTest.Assert(result.data.ContainsKey("uno"), "t1: uno no se ha creado");
        IntegrationTest.Assert(result.data["uno"].value == "valor 1", "t1: valor 1 incorrecto de uno");
        IntegrationTest.Assert(result.data["uno"].value2 == "valor 2", "t1: valor2 incorrecto de uno");

        // Held so the last assertion can show the stored object was updated in place rather than
        // swapped for a new one.
        ComplexData uno = result.data["uno"];

        json = "{ 'data' : { 'uno' : {  'value2' : 'valor nuevo' } } }";
        JsonConvert.PopulateObject(json, result);

        IntegrationTest.Assert(result.data.ContainsKey("uno"), "t2: uno ya no existe");
        IntegrationTest.Assert(result.data["uno"].value == "valor 1", "t2: value de uno ya no tiene el valor correcto");
        IntegrationTest.Assert(result.data["uno"].value2 == "valor nuevo", "t2: value2 no tiene el valor nuevo");


        // "uno" is absent from this payload, so the setter never touches it; "dos" is new and is
        // stored directly, with value left null.
        json = "{ 'data' : { 'dos' : { 'value2' : 'valor nuevo' } } }";
        JsonConvert.PopulateObject(json, result);


        IntegrationTest.Assert(result.data.ContainsKey("uno"), "t3: uno ya no existe");
        IntegrationTest.Assert(result.data["uno"].value == "valor 1", "t3: value de uno ya no tiene el valor correcto");
        IntegrationTest.Assert(result.data["uno"].value2 == "valor nuevo", "t3: value2 de uno no conserva el valor");

        IntegrationTest.Assert(result.data["dos"].value2 == "valor nuevo", "t3: no se ha creado dos");

        // Passes only because the setter populated the existing object; a replaced entry would
        // leave this reference with the old value2.
        IntegrationTest.Assert(uno.value2 == "valor nuevo", "La referencia c a ComplexData no tiene el valor nuevo");

        IntegrationTest.Pass();
    }
}
