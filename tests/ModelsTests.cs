/*
 * Checks the static and dynamic models on a scene built with no extra installers and no test
 * component. Sections wraps each top-level property of StreamingAssets/static_data.json in a
 * crc/data pair, so SetSections can load the whole file under one crc.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using zaltanix.corebase;
using Zenject;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class ModelsTests
    {
        private static DiContainer Scene() { return Example.Scene.Build(new System.Type[0], null).Container; }

        private static string Sections(string crc)
        {
            var file = JObject.Parse(File.ReadAllText(Path.Combine(Application.dataPath, "StreamingAssets", "static_data.json")));
            // For example, a property "x": v becomes "x": { "crc": "c1", "data": v }.
            return new JObject(file.Properties().Select(p => new JProperty(p.Name, new JObject(new JProperty("crc", crc), new JProperty("data", p.Value))))).ToString();
        }

        [Fact]
        public void BothNamesOfTheModelsAreOneObject()
        {
            var container = Scene();
            // The interface and the concrete type must resolve to one instance. The "localplayer"
            // model must be the same object under all three of its types.
            Assert.Same(container.Resolve<IGameStaticModel>(), container.Resolve<zaltanix.idlecats.GameStaticModel>());
            var player = container.Resolve<IGameDynamicModel>("localplayer");
            Assert.Same(player, container.Resolve<zaltanix.idlecats.GameDynamicModel>("localplayer"));
            Assert.Same(player, container.Resolve<Zaltanix.Game.GameDynamicModel>("localplayer"));
        }

        [Fact]
        public void EverySectionOfTheDataFileFillsTheModels()
        {
            var model = Scene().Resolve<zaltanix.idlecats.GameStaticModel>();
            model.SetSections(Sections("c1"));
            var file = JObject.Parse(Sections("c1"));
            // Every section name must match a public field of the model by reflection. Crcs must
            // hold one entry per section.
            Assert.All(file.Properties(), p => Assert.NotNull(model.GetType().GetField(p.Name)));
            Assert.Equal(file.Count, model.Crcs.Count);
            Assert.Equal(10, model.GetInApp("test_inapp").GetResourceAmount(0));
            Assert.Equal("tomato", model.GetFarmByTypeIndex(1).mesh_infix);
            Assert.Equal(10, model.GetGameConfig().max_silos[1]);
        }

        [Fact]
        public void SectionsReplaceOnlyWhatTheyCarryAndClearEmptiesAll()
        {
            var model = Scene().Resolve<zaltanix.idlecats.GameStaticModel>();
            model.SetSections(Sections("c1"));
            model.GetInApp("test_inapp").amount1 = 7;
            model.GetInGame("test_ingame").amount = 7;
            // This input carries only an inGames section and an unknown one. The in-app value 7
            // must stay, the in-game amount must become 3, and the crc of the unknown section must
            // not be recorded.
            model.SetSections("{ \"inGames\": { \"crc\": \"c2\", \"data\": { \"test_ingame\": { \"amount\": 3 } } }, \"unknown\": { \"crc\": \"c3\", \"data\": {} } }");
            Assert.Equal(7, model.GetInApp("test_inapp").amount1);
            Assert.Equal(3, model.GetInGame("test_ingame").amount);
            Assert.Equal("c2", model.Crcs["inGames"]);
            Assert.False(model.Crcs.ContainsKey("unknown"));
            // Clear must empty the in-apps, the farms and the crcs.
            model.Clear();
            Assert.Empty(model.InApps);
            Assert.Empty(model.Farms);
            Assert.Empty(model.Crcs);
        }

        [Fact]
        public void DynamicDataPopulatesTheModelsInPlace()
        {
            var container = Scene();
            var player = container.Resolve<Zaltanix.Game.GameDynamicModel>("localplayer");
            var json = container.Resolve<zaltanix.json.IJsonSystem>();
            // PopulateObject merges into the existing player. It adds inventory "i1" with template
            // PLAYERBASE and sale "s1".
            json.PopulateObject("{ \"inventories\": { \"i1\": { \"id\": \"i1\", \"templateId\": \"PLAYERBASE\" } }, \"sales\": { \"s1\": { \"id\": \"s1\", \"end_time\": 5 } } }", player);
            var inventory = player.GetInventoryByTemplateId("PLAYERBASE");
            // The second merge carries only templateId for "i1". The same inventory object must be
            // kept with the new template, so a lookup by PLAYERBASE then finds nothing.
            json.PopulateObject("{ \"inventories\": { \"i1\": { \"templateId\": \"EQUIPMENT\" } } }", player);
            Assert.Same(inventory, player.GetInventory("i1"));
            Assert.Equal("EQUIPMENT", inventory.templateId);
            Assert.Null(player.GetInventoryByTemplateId("PLAYERBASE"));
            player.RemoveSale("s1");
            Assert.Empty(player.Sales);
        }
    }
}
