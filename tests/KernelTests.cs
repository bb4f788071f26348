/*
 * Checks that JsonSystem.PopulateDictionary merges into the target dictionary. A key in both keeps
 * its target object and any field the source leaves null, takes the source's set fields, and a key
 * found only in the source is added.
 */
using System.Collections.Generic;
using Xunit;
using zaltanix.json;

namespace IdleCats.Tests
{
    public class KernelTests
    {
        private class Entry
        {
            public string value;
            public string value2;
        }

        [Fact]
        public void PopulateDictionaryKeepsEntriesAndTheirValuesTheSourceLacks()
        {
            Entry uno = new Entry { value = "valor 1", value2 = "valor 2" };
            var target = new Dictionary<string, Entry> { { "uno", uno } };
            new JsonSystem().PopulateDictionary(target, new Dictionary<string, Entry> { { "uno", new Entry { value2 = "nuevo" } }, { "dos", new Entry() } });

            Assert.Same(uno, target["uno"]);
            Assert.Equal("valor 1", uno.value);
            Assert.Equal("nuevo", uno.value2);
            Assert.True(target.ContainsKey("dos"));
        }
    }
}
