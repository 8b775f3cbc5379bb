// Stand-in for the game's server, not the server: one handler per action, each applying the
// plainest change its name and parameters say to the state and answering with its result and the
// models it changed.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed class Handlers
    {
        /// <summary>
        /// The avatar string's parts, one per slot.
        /// </summary>
        private static readonly string[] SLOTS = { "bg", "horse", "avatar", "clothes", "head", "beard", "badge", "stars", "frame" };
        private static readonly string[] ITEM_SLOTS = { "horse", "avatar", "clothes", "head", "beard", "badge" };
        private static readonly string[] WARES = { "money", "cattle", "gold", "fur", "wood" };

        private readonly JObject _state;
        private readonly Dictionary<string, Func<JObject, JToken>> _handlers;
        private readonly List<string> _changed = new List<string>();

        private JObject User => (JObject) _state["user"];
        private JObject Town => (JObject) _state["town"];
        private JObject Con => (JObject) _state["con"];

        public Handlers(JObject state)
        {
            _state = state;
            _handlers = new Dictionary<string, Func<JObject, JToken>>
            {
                { "getModels", GetModels },
                { "getNewsData", p => _state["news"] },
                { "getBattleInfo", p => _state["battles"][(string) p["battleID"]] ?? throw new ArgumentException("no battle " + p["battleID"]) },
                { "modifyUser", ModifyUser },
                { "modifyUserSystem", ModifyUserSystem },
                { "transferWares", TransferWares },
                { "unloadTransport", UnloadTransport },
                { "upgradeBuilding", UpgradeBuilding },
                { "buyAndStartBuilding", BuyAndStartBuilding },
                { "finishNext", FinishNext },
                { "setAvatarItems", SetAvatarItems },
                { "buyTownDecoration", BuyTownDecoration },
                { "buyAndStartTownDecoration", BuyAndStartTownDecoration },
                { "activateTownDecoration", p => SetDecoration(p, true) },
                { "deactivateTownDecoration", p => SetDecoration(p, false) },
                { "consumeInventoryItem", ConsumeInventoryItem },
                { "buyAndFinishUnits", BuyAndFinishUnits },
                { "addQuestProgress", AddQuestProgress },
            };
        }

        /// <summary>
        /// {result, models}, or {error} for an unknown action or a failing handler.
        /// </summary>
        public JObject Handle(string action, JObject parameters)
        {
            _changed.Clear();
            Func<JObject, JToken> handler;
            if (action == null || !_handlers.TryGetValue(action, out handler))
            {
                return new JObject { ["error"] = "unknown action " + action };
            }
            JToken result;
            try
            {
                result = handler(parameters);
            }
            catch (Exception e)
            {
                return new JObject { ["error"] = action + ": " + e.Message };
            }
            var models = new JObject();
            foreach (var name in _changed.Distinct())
            {
                models[name] = _state[name];
            }
            return new JObject
            {
                ["result"] = result ?? new JObject(),
                ["models"] = models
            };
        }

        private void Changed(params string[] models)
        {
            _changed.AddRange(models);
        }

        private JToken GetModels(JObject p)
        {
            Changed("con", "user", "town", "wares", "map", "group", "all");
            return new JObject { ["serverTime"] = DateTime.UtcNow };
        }

        private JToken ModifyUser(JObject p)
        {
            User[(string) p["field"]] = p["value"];
            Changed("user");
            return null;
        }

        private JToken ModifyUserSystem(JObject p)
        {
            User["settings"][(string) p["name"]] = (string) p["value"] == "1";
            Changed("user");
            return null;
        }

        /// <summary>
        /// The building's produced wares go into the town's stock, as much as the storage takes.
        /// </summary>
        private JToken TransferWares(JObject p)
        {
            var type = (string) p["buildingType"];
            var resource = (string) Con["buildings"][type]["resource"];
            var produced = _state["wares"]["buildings"];
            var moved = Math.Min((int) produced[type], Room(resource));
            Add(Town["wares"], resource, moved);
            produced[type] = (int) produced[type] - moved;
            Changed("town", "wares");
            return null;
        }

        private JToken UnloadTransport(JObject p)
        {
            var wareType = (string) p["wareType"];
            var transport = _state["map"]["transports"][wareType];
            var moved = Math.Min((int) transport["amount"], Room(wareType));
            Add(Town["wares"], wareType, moved);
            transport["amount"] = (int) transport["amount"] - moved;
            Changed("town", "map");
            return null;
        }

        private int Room(string resource)
        {
            return Math.Max(0, (int) Town["maxWares"][resource] - (int) Town["wares"][resource]);
        }

        private static void Add(JToken ware, string resource, int amount)
        {
            ware[resource] = (int) ware[resource] + amount;
        }

        private JToken UpgradeBuilding(JObject p)
        {
            var type = (string) p["type"];
            var costs = Town["buildings"][type]["upgradeCosts"];
            foreach (var ware in WARES)
            {
                Add(Town["wares"], ware, -(int) (costs[ware] ?? 0));
            }
            StartUpgrade(type);
            Changed("town");
            return null;
        }

        /// <summary>
        /// The coins pay for what the town lacks, so the costs take the stock down to no less than 0,
        /// and, with every builder busy, for finishing the building job that ends first.
        /// </summary>
        private JToken BuyAndStartBuilding(JObject p)
        {
            var type = (string) p["type"];
            var costs = Town["buildings"][type]["upgradeCosts"];
            foreach (var ware in WARES)
            {
                Town["wares"][ware] = Math.Max(0, (int) Town["wares"][ware] - (int) (costs[ware] ?? 0));
            }
            Add(User, "coin", -(int) p["coins"]);
            var jobs = Town["next"].Values().Where(e => (string) e["clazz"] == "building").ToList();
            if (jobs.Count >= (int) Con["game"]["buildingJobs"])
            {
                Finish((string) jobs.OrderBy(e => (DateTime) e["dtEnd"]).First()["nextID"]);
            }
            StartUpgrade(type);
            Changed("user", "town");
            return null;
        }

        private void StartUpgrade(string type)
        {
            var next = (JObject) Town["next"];
            var id = next.Properties().Select(e => int.Parse(e.Name)).DefaultIfEmpty(0).Max() + 1;
            var now = DateTime.UtcNow;
            next[id.ToString()] = new JObject
            {
                ["nextID"] = id,
                ["clazz"] = "building",
                ["type"] = type,
                ["num"] = 1,
                ["dtStart"] = now,
                ["dtEnd"] = now.AddSeconds((int) Town["buildings"][type]["upgradeDuration"])
            };
        }

        /// <summary>
        /// Ends a job for the coins of its time left: an upgrade raises the level, training adds
        /// the units.
        /// </summary>
        private JToken FinishNext(JObject p)
        {
            var id = (string) p["nextID"];
            var secondsLeft = ((DateTime) Town["next"][id]["dtEnd"] - DateTime.UtcNow).TotalSeconds;
            var coins = secondsLeft <= 0 ? 0 : (int) Math.Ceiling(secondsLeft / (int) Con["game"]["secondsPerCoin"]);
            Add(User, "coin", -coins);
            Finish(id);
            Changed("user", "town");
            return null;
        }

        private void Finish(string id)
        {
            var next = (JObject) Town["next"];
            var entry = next[id];
            if ((string) entry["clazz"] == "building")
            {
                Add(Town["buildings"][(string) entry["type"]], "level", 1);
            }
            else
            {
                Add(Town["units"], "battle", (int) entry["num"]);
            }
            next.Remove(id);
        }

        /// <summary>
        /// The items given are worn (and owned from now on), every other owned item not; the
        /// avatar string shows them.
        /// </summary>
        private JToken SetAvatarItems(JObject p)
        {
            var owned = (JObject) User["avatarItems"];
            foreach (var item in owned.Properties())
            {
                item.Value = false;
            }
            var parts = ((string) User["image"]).Split('.');
            foreach (var slot in ITEM_SLOTS)
            {
                parts[Array.IndexOf(SLOTS, slot)] = "0";
            }
            foreach (var id in p["itemIDs"].Values<int>())
            {
                owned[id.ToString()] = true;
                var slot = (string) Con["avatarItems"][id.ToString()]["slot"];
                parts[Array.IndexOf(SLOTS, slot)] = id.ToString();
            }
            User["image"] = string.Join(".", parts);
            Add(User, "coin", -(int) p["coins"]);
            Changed("user");
            return null;
        }

        private JToken BuyTownDecoration(JObject p)
        {
            var id = (string) p["decorationID"];
            var decoration = Con["townDecorations"][id];
            if ((string) decoration["currency"] == "money")
            {
                Add(Town["wares"], "money", -(int) decoration["price"]);
            }
            else
            {
                Add(User, "coin", -(int) decoration["price"]);
            }
            User["townDecorationInventory"][id] = false;
            Changed("user", "town");
            return null;
        }

        /// <summary>
        /// Money priced: the coins cover what the town lacks, the stock goes down to no less than 0.
        /// </summary>
        private JToken BuyAndStartTownDecoration(JObject p)
        {
            var id = (string) p["decorationID"];
            var price = (int) Con["townDecorations"][id]["price"];
            Town["wares"]["money"] = Math.Max(0, (int) Town["wares"]["money"] - price);
            Add(User, "coin", -(int) p["coins"]);
            User["townDecorationInventory"][id] = false;
            Changed("user", "town");
            return null;
        }

        private JToken SetDecoration(JObject p, bool active)
        {
            User["townDecorationInventory"][(string) p["decorationID"]] = active;
            Changed("user");
            return null;
        }

        /// <summary>
        /// Uses one charge of the item: a units item fills the battle units up to their maximum
        /// (nothing used when they are full); any other item gives one of itself.
        /// </summary>
        private JToken ConsumeInventoryItem(JObject p)
        {
            var item = User["inventory"]["items"].First(e => (string) e["clazz"] == (string) p["item"]["clazz"]
                && (string) e["type"] == (string) p["item"]["type"] && (int) e["amount"] > 0);
            var received = new JArray();
            if ((string) item["clazz"] == "units")
            {
                var queued = Town["next"].Values().Where(e => (string) e["clazz"] == "unitBattle").Sum(e => (int) e["num"]);
                var refill = (int) Town["maxUnits"]["battle"] - (int) Town["units"]["battle"] - queued;
                if (refill > 0)
                {
                    Add(Town["units"], "battle", refill);
                    received.Add(new JObject { ["clazz"] = "units", ["type"] = "battle", ["amount"] = refill });
                }
            }
            else
            {
                received.Add(new JObject { ["clazz"] = item["clazz"], ["type"] = item["type"], ["amount"] = 1 });
            }
            var deltaCharges = received.Count > 0 ? 1 : 0;
            Add(item, "amount", -deltaCharges);
            Changed("user", "town");
            return new JObject { ["deltaCharges"] = deltaCharges, ["received"] = received, ["item"] = item };
        }

        /// <summary>
        /// The units are bought and their training finished: queued training ends and the amount
        /// joins the class. The units not queued cost the class's first unit's money, the coins
        /// covering what the town lacks.
        /// </summary>
        private JToken BuyAndFinishUnits(JObject p)
        {
            var unitClass = (string) p["unitClass"];
            var bought = (int) p["amount"];
            if (unitClass == "battle")
            {
                foreach (var entry in ((JObject) Town["next"]).Properties().Where(e => (string) e.Value["clazz"] == "unitBattle").ToList())
                {
                    bought -= (int) entry.Value["num"];
                    entry.Remove();
                }
            }
            var unit = Con["units"].Values().First(u => (string) u["clazz"] == unitClass);
            Town["wares"]["money"] = Math.Max(0, (int) Town["wares"]["money"] - bought * (int) (unit["costs"]["money"] ?? 0));
            Add(Town["units"], unitClass, (int) p["amount"]);
            Add(User, "coin", -(int) p["coins"]);
            Changed("user", "town");
            return null;
        }

        /// <summary>
        /// One step more on each open objective of that client type.
        /// </summary>
        private JToken AddQuestProgress(JObject p)
        {
            foreach (var objective in User["quests"].SelectMany(q => q["objectives"]))
            {
                if ((string) objective["clientType"] == (string) p["objective"]
                    && (double) objective["progress"] < (int) objective["required"])
                {
                    objective["progress"] = (double) objective["progress"] + 1;
                }
            }
            Changed("user");
            return null;
        }
    }
}
