// Stand-in for the game's server (continued): the calls on the player's buildings, items, inbox and sales, applied with the
// same rules as the client's BuildingSystem and ItemSystem, amounts from the static data file. Not the server's code.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static partial class Server
    {
        // The server's clock runs with the host's simulated one, from the real time the scene was built.
        private static long _clockStart;
        private static long Now { get { return _clockStart + (long)UnityEngine.Time.realtimeSinceStartup; } }
        // The clock starts over with a fresh scene's host, whose realtime starts over (not when the scene loads again).
        private static void StartClock() { _clockStart = DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        private static JObject Dynamic(Player player, string section, string id)
        {
            return id == null ? null : player.dynamicData[section]?[id] as JObject;
        }

        private static void GiveStartingItems(Player player)
        {
            foreach (var inventory in ((JObject)StaticData["inventories"]).Properties())
            {
                var slots = new JArray();
                foreach (var template in (inventory.Value["items"] as JArray ?? new JArray()).Select(t => (string)t))
                    slots.Add(new JObject { ["position"] = slots.Count, ["itemId"] = NewItem(player, null, template, 1) });
                SetDynamic(player, null, "inventories", inventory.Name, new JObject { ["id"] = inventory.Name, ["templateId"] = inventory.Name, ["slots"] = slots });
            }
            foreach (var group in ((JObject)StaticData["questGroups"]).Properties())
                SetDynamic(player, null, "questGroups", group.Name, new JObject { ["quests"] = group.Value["quests"].DeepClone() });
            var loot = StaticData["configurations"]["default"]["welcome_loot"].DeepClone();
            SetDynamic(player, null, "inbox", "WELCOME", new JObject { ["id"] = "WELCOME", ["from"] = "Idle Cats", ["title"] = new JObject { ["key"] = "INBOX_WELCOME" },
                ["body"] = new JObject { ["loot"] = loot }, ["expiration"] = Now + 7 * 24 * 3600 });
        }

        private static string NewItem(Player player, JObject answer, string templateId, int quantity)
        {
            string id = "item_" + ((player.dynamicData["items"] as JObject)?.Count ?? 0);
            SetDynamic(player, answer, "items", id, new JObject { ["id"] = id, ["templateId"] = templateId, ["level"] = 0, ["quantity"] = quantity });
            return id;
        }

        private static JObject Slot(JObject inventory, string position)
        {
            return inventory["slots"].Children<JObject>().FirstOrDefault(s => (string)s["position"] == position);
        }

        private static void Produce(JObject building, int time)
        {
            var template = Static("buildings", (string)building["templateId"]);
            int last = (int)building["lastProductionTime"], boostEnd = (int)building["boostEndTime"];
            bool boosted = (int)building["bIsBoosted"] == 1;
            if ((int)building["bIsBuilding"] == 1 || time <= last) return;
            int boostedTime = boosted ? Math.Max(0, Math.Min(time, boostEnd) - last) : 0;
            double made = (double)template["production"] * (time - last + boostedTime * ((int)template["boost_factor"] - 1));
            building["storedResources"] = Math.Min((int)template["capacity"], (int)building["storedResources"] + (int)made);
            building["lastProductionTime"] = time;
            if (boosted && time >= boostEnd) building["bIsBoosted"] = 0;
        }

        private delegate int BuildingHandler(Player player, JObject building, JObject template, int time);

        private static void AddBuildingCall(string name, BuildingHandler handler)
        {
            _calls[name] = (p, q, a) =>
            {
                var building = Dynamic(p, "buildings", (string)q["Id"]);
                if (building == null) return NotFound;
                int error = handler(p, building, Static("buildings", (string)building["templateId"]), (int)q["Time"]);
                SetDynamic(p, a, "buildings", (string)building["id"], building);
                a["data"]["buildingId"] = building["id"];
                return error;
            };
        }

        private static void StartBuilding(JObject building, JObject template, int time)
        {
            building["bIsBuilding"] = 1;
            building["buildEndTime"] = time + (int)template["build_time"];
        }

        private static void AddSystemCalls()
        {
            _calls["CallCreate"] = (p, q, a) =>
            {
                string id = (string)q["Id"];
                var template = Static("buildings", (string)q["StaticId"]);
                if (template == null) return NotFound;
                if (Dynamic(p, "buildings", id) != null) return BadRequest;
                var building = new JObject { ["id"] = id, ["templateId"] = q["StaticId"], ["level"] = 0, ["bIsBoosted"] = 0, ["boostEndTime"] = 0, ["storedResources"] = 0, ["lastProductionTime"] = q["Time"] };
                StartBuilding(building, template, (int)q["Time"]);
                SetDynamic(p, a, "buildings", id, building);
                a["data"]["buildingId"] = id;
                return None;
            };
            AddBuildingCall("CallLevelUp", (p, b, t, time) =>
            {
                if ((int)b["bIsBuilding"] == 1) return BadRequest;
                Produce(b, time);
                b["level"] = (int)b["level"] + 1;
                StartBuilding(b, t, time);
                return None;
            });
            AddBuildingCall("CallFinishLevelUp", (p, b, t, time) =>
            {
                if ((int)b["bIsBuilding"] == 0 || time < (int)b["buildEndTime"]) return BadRequest;
                b["bIsBuilding"] = 0;
                b["lastProductionTime"] = b["buildEndTime"];
                return None;
            });
            AddBuildingCall("CallLevelUpInstantly", (p, b, t, time) =>
            {
                int error = Change(p, ("gems", -(int)t["instant_price"]));
                if (error != None) return error;
                if ((int)b["bIsBuilding"] == 1)
                {
                    b["bIsBuilding"] = 0;
                    b["lastProductionTime"] = b["buildEndTime"] = time;
                    return None;
                }
                Produce(b, time);
                b["level"] = (int)b["level"] + 1;
                return None;
            });
            AddBuildingCall("CallBoost", (p, b, t, time) =>
            {
                Produce(b, time);
                if ((int)b["bIsBuilding"] == 1 || (int)b["bIsBoosted"] == 1) return BadRequest;
                b["bIsBoosted"] = 1;
                b["boostEndTime"] = time + (int)t["boost_time"];
                return None;
            });
            AddBuildingCall("CallProduce", (p, b, t, time) => { Produce(b, time); return None; });
            AddBuildingCall("CallCollect", (p, b, t, time) =>
            {
                Produce(b, time);
                Change(p, ((string)t["production_resource"], (int)b["storedResources"]));
                b["storedResources"] = 0;
                return None;
            });

            _calls["CallInBoxClaim"] = (p, q, a) =>
            {
                var message = Dynamic(p, "inbox", (string)q["message"]);
                if (message == null) return NotFound;
                int error = Change(p, message["body"]["loot"].Select(l => ((string)l["json"], (int)l["value"])).ToArray());
                if (error == None) message.Parent.Remove();
                return error;
            };
            _calls["CallPurchaseSale"] = (p, q, a) =>
            {
                string id = (string)q["sale"];
                JObject sale = Static("sales", id), info = Static("salesInfo", id);
                int error = sale == null || info == null ? NotFound : Grant(p, (string)sale["in_app"], a);
                if (error != None) return error;
                var amounts = (info["card_amounts"] ?? new JArray()).Select(n => (int)n).ToArray();
                var cards = (info["card_ids"] ?? new JArray()).Select(c => (string)c).ToArray();
                for (int i = 0; i < cards.Length; i++)
                    AddCards(p, a, cards[i], amounts[i]);
                int b = cards.Length;
                foreach (var booster in info["boost_ids"] ?? new JArray()) NewItem(p, a, (string)booster, amounts[b++]);
                (p.dynamicData["sales"] as JObject)?.Remove(id);
                return None;
            };
            _calls["CallMove"] = (p, q, a) =>
            {
                JObject source = Dynamic(p, "inventories", (string)q["SourceInventoryId"]), target = Dynamic(p, "inventories", (string)q["TargetInventoryId"]);
                var slot = source == null ? null : Slot(source, (string)q["SoruceSlotID"]);
                if (slot == null || target == null) return NotFound;
                if (Slot(target, (string)q["TargetSlotID"]) != null) return BadRequest;
                slot.Remove();
                ((JArray)target["slots"]).Add(new JObject { ["position"] = int.Parse((string)q["TargetSlotID"]), ["itemId"] = slot["itemId"] });
                SetDynamic(p, a, "inventories", (string)source["id"], source);
                SetDynamic(p, a, "inventories", (string)target["id"], target);
                return None;
            };
            _calls["CallSwap"] = (p, q, a) =>
            {
                var inventory = Dynamic(p, "inventories", (string)q["SourceInventoryId"]);
                var slot = inventory == null ? null : Slot(inventory, (string)q["SoruceSlotID"]);
                if (slot == null) return NotFound;
                var other = Slot(inventory, (string)q["TargetSlotID"]);
                if (other != null) other["position"] = slot["position"];
                slot["position"] = int.Parse((string)q["TargetSlotID"]);
                SetDynamic(p, a, "inventories", (string)inventory["id"], inventory);
                return None;
            };
            _calls["CallRemove"] = (p, q, a) =>
            {
                var inventory = Dynamic(p, "inventories", (string)q["SourceInventoryId"]);
                var item = Dynamic(p, "items", (string)q["ItemId"]);
                var slot = inventory?["slots"].Children<JObject>().FirstOrDefault(s => (string)s["itemId"] == (string)q["ItemId"]);
                if (slot == null || item == null) return NotFound;
                int left = (int)item["quantity"] - (int)q["Quantity"];
                if (left < 0) return NotEnoughResources;
                item["quantity"] = left;
                if (left == 0) slot.Remove();
                SetDynamic(p, a, "items", (string)item["id"], item);
                SetDynamic(p, a, "inventories", (string)inventory["id"], inventory);
                return None;
            };
            _calls["CallImproveItem"] = (p, q, a) =>
            {
                var item = Dynamic(p, "items", (string)q["DynamicItemId"]);
                if (item == null) return NotFound;
                item["level"] = (int)item["level"] + 1;
                SetDynamic(p, a, "items", (string)item["id"], item);
                return None;
            };
            _calls["CallCraftItem"] = (p, q, a) =>
            {
                var inventory = Dynamic(p, "inventories", (string)q["InventoryId"]);
                if (inventory == null || Static("items", (string)q["TemplateId"]) == null) return NotFound;
                int position = Enumerable.Range(0, (int)Static("inventories", (string)inventory["templateId"])["slots"]).FirstOrDefault(i => Slot(inventory, i.ToString()) == null, -1);
                if (position < 0) return BadRequest;
                string id = NewItem(p, a, (string)q["TemplateId"], (int)q["Quantity"]);
                ((JArray)inventory["slots"]).Add(new JObject { ["position"] = position, ["itemId"] = id });
                SetDynamic(p, a, "inventories", (string)inventory["id"], inventory);
                a["data"]["itemId"] = id;
                return None;
            };
        }
    }
}
