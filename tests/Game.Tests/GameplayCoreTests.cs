using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using ElveTro.Common;
using ElveTro.Common.UI.Controls;
using ElveTro.Common.Times;
using ElveTro.Gameplay.CharacterSystem;
using ElveTro.Gameplay.Indicators;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Gameplay.ObjectSystem.Mechanics;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.Gameplay.ResourceSystem.UI;
using ElveTro.Gameplay.TriggerSystem;
using ElveTro.PathFind;
using SYROVIO.Container;
using SYROVIO.GoogleSheets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Bank = ElveTro.Gameplay.ResourceSystem.ResourceSystem;

namespace Game.Tests
{
    public class GameplayCoreTests : EngineTest
    {
        /// <summary>
        /// Builds a waypoint at (x, y), or a WaypointConnector when connector is true. Each call
        /// gets its own empty blockers list.
        /// </summary>
        static Waypoint Point(float x, float y, bool connector = false)
        {
            var go = new GameObject("wp" + x + "_" + y);
            go.transform.position = new Vector3(x, y);
            var w = connector ? go.AddComponent<WaypointConnector>() : go.AddComponent<Waypoint>();
            w.blockers = new List<PathApproaches>();
            return w;
        }

        /// <summary>
        /// Links each waypoint with the next one, both ways. Link(a, b, c) joins a-b and b-c but
        /// not a-c. A chain of fewer than two adds nothing.
        /// </summary>
        static void Link(params Waypoint[] chain)
        {
            for (int i = 0; i + 1 < chain.Length; i++)
            {
                chain[i].Neighbors.Add(chain[i + 1]);
                chain[i + 1].Neighbors.Add(chain[i]);
            }
        }

        // A place on the map at the door waypoint (blocked by it) above its approach waypoint, with
        // its neighbour node. Left inactive for the caller to fill.
        static GameObject Spot(string name, Waypoint approach, NeighborObject near)
        {
            var go = new GameObject(name);
            // Unity holds back Awake and OnEnable on an inactive object, so components added here
            // only start once the caller has set their fields.
            go.SetActive(false);
            // The place sits 2 units above its approach waypoint, where Level puts that waypoint's
            // door waypoint, so it shares that door position.
            go.transform.position = approach.transform.position + new Vector3(0, 2);
            Set(go.AddComponent<PathApproaches>(), "approaches", new List<Waypoint> { approach });
            var node = go.AddComponent<NeighborObject>();
            // With no near node the place stays unlinked. Bases use this, so they reach nothing
            // through neighbours by themselves.
            if (near != null)
            {
                node.Neighbors.Add(near);
                near.Neighbors.Add(node);
            }
            return go;
        }

        Waypoint[] road;
        CharacterBase home;

        // A level scene: its singletons, a road of waypoints 0..10 along x with a door above each,
        // the elves' base at 0.
        void Level(int elves = 1, Action<GameObject> atHome = null)
        {
            EngineHost.Start();
            // As UserSettingsSystem applies it at start.
            UCLocalizationSystem.LocalizeObserver.SetLanguage("English");
            // One object carries every level singleton. It is made before the road, base and
            // workers are activated, so all of them are present when those activate.
            new GameObject("Level", typeof(TimeManager), typeof(UpdateSystem), typeof(ObjectBehaviourSystem),
                typeof(ActionQueue), typeof(CharacterBaseSystem), typeof(Bank), typeof(CursorManager));
            var line = new GameObject("line");
            // The line prefab stays inactive. The pool copies it, and a later test finds the
            // copies under the pool.
            line.SetActive(false);
            Set(new GameObject("PathRendererPool").AddComponent<PathRendererPool>(), "lineRendererPrefab", line.AddComponent<CurvedLineRenderer>());
            // The road runs 0, 5, 10 along x. The far end, road[2], is 10 units from the base.
            road = new[] { Point(0, 0), Point(5, 0), Point(10, 0) };
            Link(road);
            foreach (var w in road)
                Link(w, Point(w.transform.position.x, 2));
            var go = Spot("base_elf", road[0], null);
            home = Set(go.AddComponent<CharacterBase>(), "characterId", "elf");
            // Runs before the base is activated, so anything it adds or sets is in place when the
            // base starts.
            atHome?.Invoke(go);
            go.SetActive(true);
            // Workers are numbered from 1, and the same numbers appear in their names "elf1",
            // "elf2" that tests look up.
            for (int i = 1; i <= elves; i++)
            {
                var elf = new GameObject("elf" + i);
                elf.SetActive(false);
                elf.AddComponent<WayAgent>();
                var skin = new GameObject("skin");
                skin.transform.SetParent(elf.transform);
                // Set returns its component, so the calls nest. startOnBase puts the worker at the
                // base from the start.
                Set(Set(Set(Set(elf.AddComponent<Character>(), "id", "elf"), "index", i), "startOnBase", true), "skinObject", skin);
                elf.SetActive(true);
            }
        }

        // An object of ObjectSettings used by an elf, at the end of the road.
        T Thing<T>(string id, Waypoint approach = null, Type processor = null, bool tooltip = true, Action<GameObject> fill = null) where T : InteractableMechanic
        {
            // Objects default to the far end of the road. Their neighbour node is linked to the
            // base's node, which makes them reachable from it.
            var go = Spot(id, approach ?? road[2], home.GetComponent<NeighborObject>());
            Set(go.AddComponent<ObjectControl>(), "objectId", id);
            // A click sends a worker by default. Tests pass HoverActivationProcessor for objects
            // that start on hover.
            go.AddComponent(processor ?? typeof(CharacterActivationProcessor));
            var mechanic = go.AddComponent<T>();
            // Click and the hover messages are sent to this child, so every thing needs one.
            new GameObject("template", typeof(ObjectTemplate)).transform.SetParent(go.transform);
            if (tooltip)
                new GameObject("tooltip", typeof(TooltipIndicator)).transform.SetParent(go.transform);
            // fill runs while the object is still inactive, like atHome in Level.
            fill?.Invoke(go);
            go.SetActive(true);
            return mechanic;
        }

        /// <summary>
        /// Sends the engine's mouse-down message to the object's ObjectTemplate child. It fails if
        /// there is no such child.
        /// </summary>
        static void Click(Component thing) => thing.GetComponentInChildren<ObjectTemplate>().SendMessage("OnMouseDown");

        /// <summary>
        /// A resource the bank has never seen reads as 0 instead of throwing.
        /// </summary>
        static int Count(string resource) => Bank.Resources.TryGetValue(resource, out var n) ? n : 0;

        [Fact]
        public void Sheet_importers_fill_and_save_the_object_and_dialogue_settings()
        {
            EngineHost.Start();
            var sheets = new GoogleSheetsManager(Path.Combine(RepoRoot, "004_ElveTro", "Sheets"));
            var settings = SGContainer.Get<ObjectSettings>();
            ((SYROVIO.Common.ICollectionSet<ObjectData>)settings).SetCollection(new List<ObjectData>());

            new ObjectSettingsDataLoader().Load(sheets, new AssetSheetSaver(SaveDir));
            new DialogueSettingsGoogleLoader().Load(sheets);

            var exchange = settings.GetClone("exchange_gold");
            Assert.Equal(new ObjectResources { { "wood", 2 } }, exchange["Take Resources"]);
            Assert.Equal(1f, exchange["Using Time"]);
            Assert.Equal(new List<string> { "elf" }, exchange["Workers"]);
            Assert.Equal(30, settings.GetClone("hourglass")["Special Int"]);
            // A blank sheet cell reads as null, not 0.
            Assert.Null(exchange["Special Int"]);
            Assert.Contains("fire", settings.ids);
            Assert.Equal("LVL-01_map_node_1", SGContainer.Get<DialogueSettings>().Blocks[2].nodes[1].storyText);

            // The saved asset reads back as the shipped one does.
            Resources.Roots = new List<string> { SaveDir };
            Assert.Equal(0.5f, Resources.Load<ObjectSettings>("ObjectSettings").GetClone("fire")["Special Float"]);
        }

        [Fact]
        public void Dialogue_import_ends_at_a_blank_row()
        {
            EngineHost.Start();
            // The row "," is blank. The "notes" row after it must not become a block.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(SaveDir, "Dialogues")).FullName, "Dialogues.csv"), "ID,Speaker 1\nLVL-01_start,Elf\n,\nnotes,Elf\n");

            var settings = SGContainer.Get<DialogueSettings>();
            // Kept so the line below can restore it.
            var shipped = settings.Blocks;
            new DialogueSettingsGoogleLoader().Load(new GoogleSheetsManager(SaveDir));

            Assert.Equal(new[] { "LVL-01_start" }, settings.Blocks.Select(b => b.id));
            settings.Blocks = shipped; // the registry lives on into the next test
        }

        [Fact]
        public void Clicked_object_sends_the_worker_who_uses_it_pays_out_and_returns_to_base()
        {
            // Worked numbers from the asserts: exchange_gold takes 2 wood when clicked and pays 5
            // gold after its use. One frame is 0.02 s, since 990 frames make 19.8 s further down.
            Level();
            var exchange = Thing<Exchange>("exchange_gold");
            // Two frames let the level's Start and registration run before anything is clicked.
            Frames(2);
            var elf = ActionQueue.Workers.Single();
            Assert.True(elf.IsOnBase);
            Bank.PutResources(new ObjectResources { { "wood", 5 } });

            Click(exchange);
            Assert.Equal(InteractableMechanic.States.WaitingQueue, exchange.State);
            // The cost is taken at the click, before the worker has left: 5 - 2 = 3.
            Assert.Equal(3, Count("wood"));
            Frames(10);
            Assert.Equal(InteractableMechanic.States.WaitingUse, exchange.State);
            Assert.False(elf.IsOnBase);

            // 200 frames (4 s) cover the walk of 10 units, the 1 s Using Time, and the walk back.
            Frames(200);
            Assert.Equal(5, Count("gold"));
            Assert.Equal(InteractableMechanic.States.Normal, exchange.State);
            Assert.True(elf.IsOnBase && elf.IsFree);
            Assert.Equal(road[0].Position, elf.Position);
        }

        [Fact]
        public void Cancelling_a_queued_action_refunds_its_cost()
        {
            Level();
            var busy = Thing<Exchange>("exchange_gold");
            var queued = Thing<Exchange>("exchange_gold", road[1]);
            Frames(2);
            // 4 wood pays both exchanges at 2 each. With one worker, the second stays queued
            // behind the first.
            Bank.PutResources(new ObjectResources { { "wood", 4 } });
            Click(busy);
            Frames(2);
            Click(queued);
            Frames(2);
            Assert.Equal(InteractableMechanic.States.WaitingQueue, queued.State);
            Assert.Equal(0, Count("wood"));

            // A click on a queued object cancels it and refunds its 2 wood.
            Click(queued);
            Assert.Equal(InteractableMechanic.States.Normal, queued.State);
            Assert.Equal(2, Count("wood"));
        }

        [Fact]
        public void Collecting_a_resource_adds_it_to_the_bank_and_hides_the_object()
        {
            Level();
            var wood = Thing<Collect>("resource_wood");
            Set(wood, "afterActivationAction", ActionType.Inactivate);
            Frames(2);

            Click(wood);
            // 250 frames (5 s) cover the round trip. resource_wood gives 3 wood.
            Frames(250);
            Assert.Equal(3, Count("wood"));
            Assert.False(wood.gameObject.activeSelf);
        }

        [Fact]
        public void Resource_bank_puts_takes_checks_and_reports_missing_resources()
        {
            Level();
            object update = null;
            EM.StartListening(ResourceEventTypes.Update, data => update = data);
            var bank = UnityEngine.Object.FindObjectOfType<Bank>();
            // A key listed twice is summed at start: 2 + 1 = 3.
            Set(bank, "startResources", new List<CountData> { new CountData { key = "wood", count = 2 }, new CountData { key = "wood", count = 1 } });
            Frames(1);
            Assert.Equal(3, Count("wood"));

            // The format is "key:count" pairs separated by commas. Wood goes 3 + 3 = 6.
            bank.PutResourcesAction("wood:3,gold:10");
            Assert.Equal(6, Count("wood"));
            Assert.True(Bank.CheckResources(new ObjectResources { { "wood", 6 }, { "gold", 10 } }));
            Assert.False(Bank.CheckResources(new ObjectResources { { "wood", 7 } }));
            // Missing amounts: wood 10 - 6 = 4, and berry 1 because it is not in the bank. Gold is
            // covered, so it is left out.
            Assert.Equal(new ObjectResources { { "wood", 4 }, { "berry", 1 } }, Bank.GetMissedResources(new ObjectResources { { "wood", 10 }, { "berry", 1 }, { "gold", 1 } }));

            // Only what can be paid in full is taken.
            Bank.GetResources(new ObjectResources { { "wood", 7 }, { "gold", 4 } });
            // Wood 7 is more than the 6 held, so it is skipped and wood stays 6. Gold 4 is taken:
            // 10 - 4 = 6.
            Assert.Equal(6, Count("wood"));
            Assert.Equal(6, Count("gold"));
            // The update event carries the bank's own dictionary, not a copy of it.
            Assert.Same(Bank.Resources, update);

            // Ids are separated by "; ". Removing them drops the keys themselves, not just their
            // counts.
            Bank.RemoveResourceById("wood; gold");
            Assert.Empty(Bank.Resources);
        }

        [Fact]
        public void Path_finder_takes_the_cheapest_route_around_blocks_and_through_teleports()
        {
            EngineHost.Start();
            new GameObject("Level", typeof(TimeManager), typeof(UpdateSystem));
            // road: 0 - 5 - 10; a detour 0 - (5,5) - 10 and a teleport pair (0,-3) ~ (10,-3).
            road = new[] { Point(0, 0), Point(5, 0), Point(10, 0) };
            Link(road);
            var up = Point(5, 5);
            Link(road[0], up, road[2]);
            var inA = Point(0, -3, true);
            var inB = Point(10, -3, true);
            // Connectors with the same connectorId form one teleport pair.
            Set(inA, "connectorId", 7);
            Set(inB, "connectorId", 7);
            Link(road[0], inA);
            Link(inB, road[2]);

            // The straight road is 10 units and the cheapest route.
            Assert.Equal(new[] { road[0], road[1], road[2] }, PathFinder.GetPath(road[0].Position, road[2]).path);
            road[1].countBlockers = 1;
            // With road[1] blocked, the teleport route walks 3 + 3 = 6 units. The detour through
            // (5,5) is about 2 × 7.07 = 14.1.
            Assert.Equal(new[] { road[0], inA, inB, road[2] }, PathFinder.GetPath(road[0].Position, road[2]).path);
            inA.countBlockers = 1;
            Assert.Equal(new[] { road[0], up, road[2] }, PathFinder.GetPath(road[0].Position, road[2]).path);

            // A walker through a connector jumps to its twin; the scale filter on its exit grows it.
            inA.countBlockers = 0;
            var filter = new GameObject("exit", typeof(WayAgentScaleFilter));
            // The exit waypoint and the scale filter share one object, 0.5 below inB.
            filter.transform.position = new Vector3(10, -3.5f);
            Set(filter.GetComponent<WayAgentScaleFilter>(), "scaleMultiplier", new Vector2(2, 2));
            var exit = filter.AddComponent<Waypoint>();
            Link(inB, exit);
            var agent = new GameObject("walker").AddComponent<WayAgent>();
            agent.transform.position = inA.transform.position;
            bool arrived = false;
            agent.MoveTo(exit, false, () => arrived = true);
            // 100 frames are 2 s.
            Frames(100);
            Assert.True(arrived);
            Assert.Equal(exit.Position, (Vector2)agent.transform.position);
            Assert.Equal(new Vector2(2, 2), (Vector2)agent.transform.localScale);

            // A path that ends on the far connector ends with the jump.
            agent.transform.position = inA.transform.position;
            arrived = false;
            agent.MoveTo(inB, false, () => arrived = true);
            // Five frames are enough, because from inA the only step left is the jump to inB.
            Frames(5);
            Assert.True(arrived);
            Assert.Equal(inB.Position, (Vector2)agent.transform.position);
        }
        [Fact]
        public void Upgrade_by_click_or_from_the_radial_menu_sends_a_worker_then_moves_its_chain_to_the_next_state()
        {
            Level();
            // All three states carry the id "house". Only the first has Upgrade, and only the
            // second has RadialUpgrade.
            var chain = Spot("house_chain", road[2], home.GetComponent<NeighborObject>());
            var spent = chain.AddComponent<ConstructionResources>();
            var control = chain.AddComponent<ChainControl>();
            var states = new List<ObjectBehaviour>();
            foreach (var name in new[] { "house", "house_2", "house_3" })
            {
                var state = new GameObject(name);
                state.transform.SetParent(chain.transform);
                states.Add(Set(state.AddComponent<ObjectControl>(), "objectId", "house"));
            }
            states[0].gameObject.AddComponent<CharacterActivationProcessor>();
            var upgrade = states[0].gameObject.AddComponent<Upgrade>();
            new GameObject("template", typeof(ObjectTemplate)).transform.SetParent(states[0].transform);
            new GameObject("tooltip", typeof(TooltipIndicator)).transform.SetParent(states[0].transform);
            states[1].gameObject.AddComponent<CharacterActivationProcessor>();
            var radialUpgrade = states[1].gameObject.AddComponent<RadialUpgrade>();
            new GameObject("template", typeof(ObjectTemplate)).transform.SetParent(states[1].transform);
            var radial = Radial(states[1].gameObject);
            Set(control, "states", states);
            chain.SetActive(true);
            Frames(2);
            // The chain shows only its current state. The later states start inactive.
            Assert.False(states[1].gameObject.activeSelf);

            Click(upgrade);
            // With no gold, the click is refused and nothing is queued.
            Assert.Equal(InteractableMechanic.States.Normal, upgrade.State);
            Bank.PutResources(new ObjectResources { { "gold", 2 } });
            Click(upgrade);
            // The upgrade costs 2 gold.
            Assert.Equal(0, Count("gold"));
            Frames(200);
            Assert.Equal(1, control.CurrentState);
            Assert.True(states[1].gameObject.activeSelf);
            // The old state is deactivated when the chain moves on.
            Assert.False(upgrade.gameObject.activeSelf);

            // The radial upgrade counts its cost as spent on the building.
            Bank.PutResources(new ObjectResources { { "gold", 3 } });
            Click(radialUpgrade);
            // Picking the radial option is what pays: 3 - 2 = 1.
            radial.GetComponentInChildren<RadialMenuButton>().SendMessage("OnMouseDown");
            Assert.Equal(1, Count("gold"));
            Frames(200);
            Assert.Equal(2, control.CurrentState);
            // Only the radial upgrade's 2 gold is recorded. The first upgrade's 2 gold is not.
            Assert.Equal(new ObjectResources { { "gold", 2 } }, spent.spentResources);

            // The replaced radial state, once destroyed, takes its two resource listeners with it.
            int listeners = Listeners(ResourceEventTypes.Update);
            UnityEngine.Object.Destroy(states[1].gameObject);
            Frames(1);
            Assert.Equal(listeners - 2, Listeners(ResourceEventTypes.Update));
        }

        [Fact]
        public void Worker_base_shows_its_workers_at_home_and_the_bonus_worker_only_when_activated()
        {
            var icons = new List<SpriteSwap>();
            // Here home is the base's GameObject passed in by Level, not the home field.
            Level(2, home =>
            {
                var indicator = new GameObject("icons");
                indicator.transform.SetParent(home.transform);
                for (int i = 0; i < 3; i++)
                {
                    var icon = new GameObject("icon" + i, typeof(SpriteRenderer)).AddComponent<SpriteSwap>();
                    // The sprites are loaded by the names "off" and "on", and the asserts read
                    // those names back.
                    Set(icon, "sprites", new[] { Resources.Load<Sprite>("off"), Resources.Load<Sprite>("on") });
                    icon.transform.SetParent(indicator.transform);
                    icons.Add(icon);
                }
                Set(indicator.AddComponent<CharacterIconsIndicator>(), "icons", icons.ToArray());
                // With maxCharacterIndex 2, the third icon is hidden.
                Set(home.GetComponent<CharacterBase>(), "maxCharacterIndex", 2);
            });
            var bonus = new GameObject("bonus");
            bonus.SetActive(false);
            bonus.AddComponent<WayAgent>();
            var skin = new GameObject("skin");
            skin.transform.SetParent(bonus.transform);
            // Index 4 is above the base's maximum. The bonus worker stays not ready until
            // ActivateBonus.
            var bonusElf = Set(Set(Set(Set(Set(bonus.AddComponent<Character>(), "id", "elf"), "index", 4), "isBonusCharacter", true), "startOnBase", true), "skinObject", skin);
            bonus.SetActive(true);
            var exchange = Thing<Exchange>("exchange_gold");
            Frames(2);
            Assert.Equal(new[] { "on", "on" }, icons.Take(2).Select(i => i.GetComponent<SpriteRenderer>().sprite.name));
            Assert.False(icons[2].GetComponent<SpriteRenderer>().enabled);
            Assert.False(bonusElf.IsReady);

            Bank.PutResources(new ObjectResources { { "wood", 2 } });
            Click(exchange);
            Frames(10);
            // The second icon turns off once a worker has left the base.
            Assert.Equal("off", icons[1].GetComponent<SpriteRenderer>().sprite.name);

            home.ActivateBonus();
            Assert.True(bonusElf.IsReady && bonusElf.IsFree);
        }

        // A bonus worker at its base (left inactive for the caller to fill).
        static Character BonusWorker(string id)
        {
            var go = new GameObject("bonus_" + id);
            go.SetActive(false);
            go.AddComponent<WayAgent>();
            var skin = new GameObject("skin");
            skin.transform.SetParent(go.transform);
            var worker = Set(Set(Set(Set(Set(go.AddComponent<Character>(), "id", id), "index", 4), "isBonusCharacter", true), "startOnBase", true), "skinObject", skin);
            go.SetActive(true);
            return worker;
        }

        [Fact]
        public void Each_base_sends_home_its_own_bonus_worker()
        {
            Level();
            // The gnome base sits at road[2] with no neighbour. Only its character id matters
            // here.
            var gnomes = Spot("base_gnome", road[2], null);
            Set(gnomes.AddComponent<CharacterBase>(), "characterId", "gnome");
            gnomes.SetActive(true);
            var gnome = BonusWorker("gnome");
            var elf = BonusWorker("elf");
            Frames(2);

            // Only the elf base's bonus worker is sent away. The gnome one stays active.
            home.DisableBonus();
            Assert.False(elf.gameObject.activeSelf);
            Assert.True(gnome.gameObject.activeSelf);
        }

        [Fact]
        public void Overlapping_debuffs_each_end_on_their_own_worker()
        {
            Level(2);
            var first = GameObject.Find("elf1").GetComponent<Character>();
            var second = GameObject.Find("elf2").GetComponent<Character>();
            Frames(2);

            // A 5 s debuff is 250 frames long.
            first.ActivateDebuff(5);
            Frames(100);
            second.ActivateDebuff(5);
            // At 275 frames, the first debuff (5.5 s) has ended. The second is only 3.5 s old.
            Frames(175);
            Assert.False(first.disabledByDebuff);
            Assert.True(second.disabledByDebuff);
            // Another 100 frames bring the second to 5.5 s.
            Frames(100);
            Assert.False(second.disabledByDebuff);
        }

        [Fact]
        public void Blocked_object_draws_the_path_to_it_and_queues_nothing()
        {
            Level();
            var exchange = Thing<Exchange>("exchange_gold");
            var near = home.GetComponent<NeighborObject>();
            var node = exchange.GetComponent<NeighborObject>();
            // Unlinking both sides makes the object unreachable from the base.
            near.Neighbors.Remove(node);
            node.Neighbors.Remove(near);
            Frames(2);
            int errors = 0;
            EM.StartListening(EventTypes.ErrorObjectClick, () => errors++);
            Bank.PutResources(new ObjectResources { { "wood", 2 } });

            Click(exchange);
            Assert.Equal(InteractableMechanic.States.Normal, exchange.State);
            // Nothing is charged for an unreachable object.
            Assert.Equal(2, Count("wood"));
            Assert.Equal(1, errors);
            var line = UnityEngine.Object.FindObjectOfType<PathRendererPool>().GetComponentInChildren<CurvedLineRenderer>(true);
            // The pool's line copy may be inactive, hence the true flag.
            Assert.True(line.line.positionCount > 0);
        }

        [Fact]
        public void Object_blocked_again_shows_its_block_mark_again()
        {
            Level();
            var mark = new GameObject("block", typeof(BlockIndicator));
            // The mark must be a child of the object before it is activated.
            var exchange = Thing<Exchange>("exchange_gold", fill: go => { mark.transform.SetParent(go.transform); go.AddComponent<BlockActivation>(); });
            var block = exchange.GetComponent<BlockActivation>();
            Frames(2);

            block.Block(true);
            // Blocking, unblocking and blocking again must show the mark again.
            block.Block(false);
            Assert.False(mark.activeSelf);
            block.Block(true);
            Assert.True(mark.activeSelf);
        }

        [Fact]
        public void Neighbors_reach_through_disabled_objects_and_unblock_when_one_is_removed()
        {
            EngineHost.Start();
            NeighborObject Node(string name)
            {
                var go = new GameObject(name);
                return go.AddComponent<NeighborObject>();
            }
            void Join(NeighborObject a, NeighborObject b) { a.Neighbors.Add(b); b.Neighbors.Add(a); }
            var a = Node("a"); var wall = Node("wall"); var b = Node("b"); var c = Node("c");
            // The nodes form the chain a - wall - b - c.
            Join(a, wall); Join(wall, b); Join(b, c);
            Frames(1);
            Assert.True(NeighborManager.CheckBlock(a, b));
            // Adjacent nodes are never blocked from each other.
            Assert.False(NeighborManager.CheckBlock(a, wall));
            // The path found is trimmed at its start by startOffset, at its end by endOffset, and
            // not at all when the offsets leave nothing.
            NeighborManager.GetBlockedPath(a, b);
            // Worked numbers: the path a, wall, b trimmed by 1 at the start leaves wall, b.
            // Offsets 2 + 1 = 3 would leave nothing, so the whole path comes back.
            Assert.Equal(new[] { wall, b }, AStar.GetPathForNode(b, 1, 0));
            Assert.Equal(new[] { a, wall, b }, AStar.GetPathForNode(b, 2, 1));

            wall.ForceDisable();
            // A disabled node is passed through, so a reaches b.
            Assert.False(NeighborManager.CheckBlock(a, b));
            // b is still enabled and stands between a and c.
            Assert.True(NeighborManager.CheckBlock(a, c));
            b.enabled = false;
            Assert.False(NeighborManager.CheckBlock(a, c));
        }

        [Fact]
        public void Circle_triggers_raise_enter_stay_and_exit_and_stop_when_disabled()
        {
            EngineHost.Start();
            new GameObject("Triggers").AddComponent<TriggerSystem>();
            var listener = Set(new GameObject("listener").AddComponent<TriggerListener>(), "id", "gate");
            var trigger = Set(new GameObject("trigger").AddComponent<Trigger>(), "id", "gate");
            // The listener stays at the origin. The trigger starts at x = 5 and moves in to x = 1.
            trigger.transform.position = new Vector3(5, 0);
            var seen = new List<string>();
            listener.onTriggerEnter += t => seen.Add("enter");
            listener.onTriggerStay += t => seen.Add("stay");
            listener.onTriggerExit += t => seen.Add("exit");
            Frames(2);
            trigger.transform.position = new Vector3(1, 0);
            // Two frames inside give enter and then stay.
            Frames(2);
            trigger.transform.position = new Vector3(5, 0);
            Frames(1);
            Assert.Equal(new[] { "enter", "stay", "exit" }, seen);

            // A disabled trigger or listener is no longer evaluated.
            trigger.gameObject.SetActive(false);
            // The move happens while the trigger is inactive, so no enter may follow.
            trigger.transform.position = Vector3.zero;
            Frames(1);
            trigger.gameObject.SetActive(true);
            // The listener is deactivated before it is destroyed, so it is off on the frame the
            // trigger comes back.
            listener.gameObject.SetActive(false);
            UnityEngine.Object.Destroy(listener.gameObject);
            Frames(2);
            Assert.Equal(3, seen.Count);
        }

        [Fact]
        public void Hover_item_registers_its_resource_in_the_bank_is_collected_on_hover_and_removed_objects_unblock_their_waypoint()
        {
            Level();
            // The HUD's resource bars, where hovered items fly to.
            var hud = Ui("hud", null, false);
            var bars = new[] { "bar", "special" }.Select(n => Set(Ui(n, hud.transform).AddComponent<UIResourcesView>(), "resourcesView", new List<UIResourceItemBarView>())).ToArray();
            Set(Set(hud.AddComponent<UIResourcesManager>(), "resourcesView", bars[0]), "specialResourcesView", bars[1]);
            hud.SetActive(true);
            var berry = Set(Thing<Collect>("resource_berry", road[1], typeof(HoverActivationProcessor)), "afterActivationAction", ActionType.Remove);
            var wood = Thing<Collect>("resource_wood", road[1]);
            Thing<Exchange>("exchange_gold", road[2], typeof(HoverActivationProcessor));
            Frames(2);
            // Resources of the objects placed are registered at 0 when they start.
            Assert.Contains(new KeyValuePair<string, int>("berry", 0), Bank.Resources);
            Assert.Contains(new KeyValuePair<string, int>("gold", 0), Bank.Resources);
            var door = berry.GetComponent<PathApproaches>().BlockedWaypoint;
            // Berry and wood both stand at road[1] and share its door waypoint, so it has 2
            // blockers.
            Assert.Equal(2, door.countBlockers);

            berry.GetComponentInChildren<ObjectTemplate>().SendMessage("OnMouseEnter");
            Frames(3);
            Assert.Equal(1, Count("berry"));
            // Unity's == reports a destroyed object as null.
            Assert.True(berry == null);
            // The wood object still blocks the door after the berry is removed.
            Assert.True(door.IsBlocked);
        }

        [Fact]
        public void Objects_without_a_tooltip_indicator_start_on_click_or_hover()
        {
            Level();
            var hud = Ui("hud", null, false);
            var bars = new[] { "bar", "special" }.Select(n => Set(Ui(n, hud.transform).AddComponent<UIResourcesView>(), "resourcesView", new List<UIResourceItemBarView>())).ToArray();
            Set(Set(hud.AddComponent<UIResourcesManager>(), "resourcesView", bars[0]), "specialResourcesView", bars[1]);
            hud.SetActive(true);
            var berry = Thing<Collect>("resource_berry", road[1], typeof(HoverActivationProcessor), tooltip: false);
            var exchange = Thing<Exchange>("exchange_gold", tooltip: false);
            Bank.PutResources(new ObjectResources { { "wood", 2 } });
            Frames(2);

            Click(exchange);
            // Without a tooltip, the click still queues the object.
            Assert.Equal(InteractableMechanic.States.WaitingQueue, exchange.State);
            berry.GetComponentInChildren<ObjectTemplate>().SendMessage("OnMouseEnter");
            Frames(3);
            Assert.Equal(1, Count("berry"));
        }
        [Fact]
        public void Factory_produces_an_item_over_time_and_again_after_it_is_collected()
        {
            Level();
            // The berry item is a child of the factory, and Generate shows it as its product.
            var factory = Spot("factory_berry", road[2], home.GetComponent<NeighborObject>());
            Set(factory.AddComponent<ObjectControl>(), "objectId", "factory_berry");
            var item = new GameObject("berry");
            item.transform.SetParent(factory.transform);
            var control = Set(item.AddComponent<ObjectControl>(), "objectId", "resource_berry");
            item.AddComponent<CharacterActivationProcessor>();
            var berry = Set(item.AddComponent<Collect>(), "afterActivationAction", ActionType.Inactivate);
            new GameObject("template", typeof(ObjectTemplate)).transform.SetParent(item.transform);
            new GameObject("tooltip", typeof(TooltipIndicator)).transform.SetParent(item.transform);
            Set(factory.AddComponent<Generate>(), "generateObject", control);
            factory.SetActive(true);
            Frames(2);
            // The product starts hidden until it has been generated.
            Assert.False(item.activeSelf);

            // 150 frames are 3 s.
            Frames(150);
            Assert.True(item.activeSelf);
            Click(berry);
            Frames(200);
            Assert.Equal(1, Count("berry"));
            Assert.False(item.activeSelf);
            Frames(150);
            Assert.True(item.activeSelf);
        }

        [Fact]
        public void Topping_up_a_decaying_object_keeps_it_alive_until_its_time_runs_out_unattended()
        {
            Level();
            var fire = Thing<MaintainingState>("fire");
            // The empty sprite arrays mean no intermediate sprites are shown.
            Set(Set(Set(fire, "afterActivationAction", ActionType.Inactivate), "intermediateSpriteStates", new Sprite[0]), "intermediateSpriteStatesPercents", new int[0]);
            Bank.PutResources(new ObjectResources { { "wood", 1 } });
            Frames(2);
            Frames(250);
            // After 5 s of a 20 s drain, progress is near 5 / 20 = 0.25.
            Assert.InRange(fire.rechargeAction.Progress, 0.2f, 0.3f);

            Click(fire);
            // A top-up costs 1 wood.
            Assert.Equal(0, Count("wood"));
            Frames(75);
            Assert.Equal(InteractableMechanic.States.Use, fire.State);
            Frames(75);
            // The use ends between 1.5 s and 3 s after the click, and progress is then back near
            // 0.
            Assert.Equal(InteractableMechanic.States.Normal, fire.State);
            Assert.InRange(fire.rechargeAction.Progress, 0f, 0.05f);
            // 18 s after the top-up the object is still there. At 21 s it has run out and is
            // inactive.
            Frames(900);
            Assert.True(fire.gameObject.activeSelf);
            Frames(150);
            Assert.False(fire.gameObject.activeSelf);
        }

        [Fact]
        public void Decaying_object_activated_from_zero_comes_back_at_its_top_up_share()
        {
            Level();
            var fire = Thing<MaintainingState>("fire");
            Set(Set(Set(fire, "afterActivationAction", ActionType.Inactivate), "intermediateSpriteStates", new Sprite[0]), "intermediateSpriteStatesPercents", new int[0]);
            Frames(2);
            // 19.8 s of its 20 s: drained to zero.
            Frames(990);

            fire.ActivateFromZero();
            Frames(1);
            Assert.True(fire.gameObject.activeSelf);
            // From zero, it comes back near half of its 20 s, about 10 s.
            Assert.InRange(fire.rechargeAction.Progress, 0.45f, 0.55f);
        }
        [Fact]
        public void Hovering_an_object_highlights_it_and_shows_its_worker_cursor_and_its_costs()
        {
            Level();
            // The UI scene's world tooltip: text, one cost and one reward item.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            Ui("MAIN_CANVAS").AddComponent<Canvas>();
            UiManager();
            var info = Ui("info", null, false);
            info.AddComponent<CanvasGroup>();
            var text = Ui("text", info.transform).AddComponent<Text>();
            var items = new[] { "need", "give" }.Select(n => Ui(n, info.transform)).Select(go => Set(Set(go.AddComponent<UIResourceItemView>(),
                "icon", Ui("icon", go.transform).AddComponent<Image>()), "count", Ui("count", go.transform).AddComponent<Text>())).ToArray();
            var tip = info.AddComponent<ElveTro.UI.TooltipInfo>();
            Set(Set(Set(tip, "toolTip", text), "textSizeFilter", text.gameObject.AddComponent<ElveTro.UI.UITextSizeFilter>()), "arrowObj", Ui("arrow", info.transform));
            // The first item view shows the cost and the second shows the reward.
            Set(Set(tip, "needs_items", items.Take(1).ToArray()), "gives_items", items.Skip(1).ToArray());
            info.SetActive(true);
            var glow = new GameObject("selection", typeof(SpriteRenderer));
            var selection = glow.AddComponent<SelectionIndicator>();
            selection.normalColor = Color.green;
            selection.blockedColor = Color.red;
            var exchange = Thing<Exchange>("exchange_gold", fill: go => glow.transform.SetParent(go.transform));
            Frames(2);
            int chosen = 0;
            EM.StartListening(EventTypes.ObjectChosen, () => chosen++);

            var template = exchange.GetComponentInChildren<ObjectTemplate>();
            template.SendMessage("OnMouseEnter");
            Frames(5);
            Assert.Equal("elf", Cursor.texture.name);
            Assert.True(glow.GetComponent<SpriteRenderer>().enabled);
            // Red while the bank holds no wood: the cost is 2 and the reward is 5.
            Assert.Equal(Color.red, glow.GetComponent<SpriteRenderer>().color);
            Assert.True(info.activeSelf);
            Assert.Equal(Localization.Get("exchange_gold"), text.text);
            Assert.Equal(new[] { "2", "5" }, items.Select(i => i.GetComponentInChildren<Text>().text));

            Bank.PutResources(new ObjectResources { { "wood", 2 } });
            template.SendMessage("OnMouseExit");
            // Exiting hides the tooltip at once, without waiting any frames.
            Assert.False(info.activeSelf);
            template.SendMessage("OnMouseEnter");
            Frames(5);
            Assert.Equal(Color.green, glow.GetComponent<SpriteRenderer>().color);
            Assert.True(chosen > 0);

            template.SendMessage("OnMouseExit");
            Frames(5);
            Assert.Equal("default", Cursor.texture.name);
        }

        [Fact]
        public void Object_refreshes_its_highlight_on_resource_changes_only_while_enabled()
        {
            Level();
            int before = Listeners(ResourceEventTypes.Update);
            var exchange = Thing<Exchange>("exchange_gold");
            Frames(2);

            exchange.gameObject.SetActive(false);
            exchange.gameObject.SetActive(true);
            // Disabling and enabling again leaves one update listener, not two.
            Assert.Equal(before + 1, Listeners(ResourceEventTypes.Update));
            UnityEngine.Object.Destroy(exchange.gameObject);
            Frames(1);
            Assert.Equal(before, Listeners(ResourceEventTypes.Update));
        }
            static RadialMenuControl Radial(GameObject owner)
        {
            var prefabs = new GameObject("prefabs");
            // The button prefab sits under an inactive parent, so the prefab itself never runs.
            prefabs.SetActive(false);
            var button = new GameObject("button", typeof(SpriteRenderer));
            button.transform.SetParent(prefabs.transform);
            var radial = new GameObject("radial").AddComponent<RadialMenuControl>();
            // The menu is a child of the object it serves.
            radial.transform.SetParent(owner.transform);
            Set(radial, "buttonPrefab", button.AddComponent<RadialMenuButton>());
            return radial;
        }

        [Fact]
        public void Plot_builds_the_chosen_building_and_demolishing_it_refunds_the_cost_of_the_build_alone()
        {
            Level();
            var plotChain = Spot("plot_chain", road[2], home.GetComponent<NeighborObject>());
            plotChain.AddComponent<ConstructionResources>();
            var plot = new GameObject("plot");
            plot.transform.SetParent(plotChain.transform);
            var plotControl = Set(plot.AddComponent<ObjectControl>(), "objectId", "plot");
            plot.AddComponent<CharacterActivationProcessor>();
            new GameObject("template", typeof(ObjectTemplate)).transform.SetParent(plot.transform);
            new GameObject("tooltip", typeof(TooltipIndicator)).transform.SetParent(plot.transform);
            var plotRadial = Radial(plot);
            var factoryChain = new GameObject("factory_chain");
            factoryChain.transform.SetParent(plotChain.transform);
            var levels = new List<ObjectBehaviour>();
            foreach (var name in new[] { "factory_berry", "factory_berry_2" })
            {
                var level = new GameObject(name);
                level.transform.SetParent(factoryChain.transform);
                levels.Add(Set(level.AddComponent<ObjectControl>(), "objectId", "factory_berry"));
            }
            new GameObject("template", typeof(ObjectTemplate)).transform.SetParent(levels[0].transform);
            var destroyRadial = Radial(levels[0].gameObject);
            var demolish = levels[0].gameObject.AddComponent<ConstructionDestroy>();
            Set(factoryChain.AddComponent<ChainControl>(), "states", levels);
            Set(plotChain.AddComponent<ChainControl>(), "states", new List<ObjectBehaviour> { plotControl, factoryChain.GetComponent<ChainControl>() });
            var build = plot.AddComponent<Construction>();
            var icons = plotChain.AddComponent<ConstructionIcons>();
            var marks = new[] { "changePossible", "possibleBuilding", "impossibleBuilding" }.Select(m => new GameObject(m)).ToArray();
            for (int i = 0; i < 3; i++)
                Set(icons, marks[i].name, marks[i]);
            plotChain.SetActive(true);
            Bank.PutResources(new ObjectResources { { "wood", 1 } });
            // 1 wood cannot pay the build, which costs 2. 3 wood can.
            Assert.True(marks[2].activeSelf && !marks[1].activeSelf);
            Bank.PutResources(new ObjectResources { { "wood", 2 } });
            Assert.True(marks[1].activeSelf && !marks[2].activeSelf);
            Frames(2);
            Assert.False(factoryChain.activeSelf);

            // An order cancelled before the build is refunded once, not again by the demolition.
            Click(build);
            plotRadial.GetComponentInChildren<RadialMenuButton>().SendMessage("OnMouseDown");
            // A second click before the worker leaves cancels the order and refunds it: the bank
            // is back to 3.
            Click(build);
            Assert.Equal(3, Count("wood"));
            Click(build);
            Assert.True(plotRadial.IsEnabled);
            plotRadial.GetComponentInChildren<RadialMenuButton>().SendMessage("OnMouseDown");
            // The build order pays 2: 3 - 2 = 1.
            Assert.Equal(1, Count("wood"));
            Assert.Equal(InteractableMechanic.States.WaitingQueue, build.State);
            Frames(250);
            Assert.False(plot.activeSelf);
            Assert.True(levels[0].gameObject.activeInHierarchy);

            levels[0].GetComponentInChildren<ObjectTemplate>().SendMessage("OnMouseEnter");
            Click(demolish);
            destroyRadial.GetComponentInChildren<RadialMenuButton>().SendMessage("OnMouseDown");
            // Demolishing refunds the build's 2 once: 1 + 2 = 3. The cancelled order is not
            // refunded again.
            Assert.Equal(3, Count("wood"));
            Assert.True(plot.activeSelf);
            Assert.False(factoryChain.activeSelf);
        }
        [Fact]
        public void Exchange_with_a_choice_a_radial_item_or_a_free_production_boost_pays_the_chosen_option()
        {
            Level();
            RadialMenuControl radial = null, boost = null, free = null;
            var exchange = Thing<ExchangeWithChoice>("exchange_potions", fill: go => radial = Radial(go));
            var radialExchange = Thing<RadialExchange>("potion_red", road[1], fill: go => boost = Radial(go));
            var generationBoost = Thing<GenerationBoost>("potion_red", road[1], fill: go => free = Radial(go));
            Bank.PutResources(new ObjectResources { { "wood", 2 } });
            Frames(2);

            Click(exchange);
            Assert.True(radial.IsEnabled);
            radial.GetComponentInChildren<RadialMenuButton>().SendMessage("OnMouseDown");
            // The chosen option costs 1 wood and pays 2 gold.
            Assert.Equal(1, Count("wood"));
            Assert.Equal(InteractableMechanic.States.WaitingQueue, exchange.State);
            Frames(250);
            Assert.Equal(2, Count("gold"));
            Assert.Equal(InteractableMechanic.States.Normal, exchange.State);

            Click(radialExchange);
            boost.GetComponentInChildren<RadialMenuButton>().SendMessage("OnMouseDown");
            // The radial item costs the last wood and adds 2 gold: 2 + 2 = 4.
            Assert.Equal(0, Count("wood"));
            Frames(200);
            Assert.Equal(4, Count("gold"));

            Click(generationBoost);
            free.GetComponentInChildren<RadialMenuButton>().SendMessage("OnMouseDown");
            // The boost is free, yet it still queues a worker.
            Assert.Equal(InteractableMechanic.States.WaitingQueue, generationBoost.State);
            Frames(200);
            Assert.Equal(6, Count("gold"));
            Assert.Equal(InteractableMechanic.States.Normal, generationBoost.State);
        }
        [Fact]
        public void Exchanges_disabled_while_recharging_recharge_again_when_enabled()
        {
            Level(2);
            int before = Listeners(ResourceEventTypes.Update);
            RadialMenuControl radial = null;
            var choice = Thing<ExchangeWithChoice>("exchange_potions", fill: go => radial = Radial(go));
            var exchange = Thing<Exchange>("factory_wood_lvl1", road[1]);
            Bank.PutResources(new ObjectResources { { "wood", 1 }, { "gold", 1 } });
            Frames(2);
            Click(choice);
            radial.GetComponentInChildren<RadialMenuButton>().SendMessage("OnMouseDown");
            Click(exchange);
            // Bounded at 500 frames (10 s), so a stuck payout ends the test instead of hanging it.
            for (int i = 0; i < 500 && (Count("gold") < 2 || Count("wood") < 3); i++)
                Frames(1);

            foreach (var go in new[] { choice.gameObject, exchange.gameObject })
            {
                go.SetActive(false);
                go.SetActive(true);
            }
            // Toggling an object while it recharges must not reset it to usable.
            Assert.False(choice.CanUse || exchange.CanUse);
            Frames(250);
            Assert.True(choice.CanUse && exchange.CanUse);

            // Destroyed, neither leaves a resource listener behind.
            UnityEngine.Object.Destroy(choice.gameObject);
            UnityEngine.Object.Destroy(exchange.gameObject);
            Frames(1);
            Assert.Equal(before, Listeners(ResourceEventTypes.Update));
        }
        [Fact]
        public void Hourglass_extends_the_level_timer()
        {
            Level();
            var levelTime = TimeManager.PutTimeActionAlterable(100, () => { });
            // Sets GameTimerSystem's private static field by name, so IncreaseTime finds a level
            // timer. Renaming that field breaks this test.
            typeof(ElveTro.Gameplay.GameTimerSystem.GameTimerSystem).GetField("timeAction", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, levelTime);
            var hourglass = Thing<IncreaseTime>("hourglass");
            Bank.PutResources(new ObjectResources { { "gold", 1 } });
            Frames(2);

            Click(hourglass);
            Assert.Equal(0, Count("gold"));
            Frames(150);
            // Worked numbers: hourglass Special Int is 30, and 100 + 30 = 130.
            Assert.Equal(130, levelTime.Time);
        }
        [Fact]
        public void Completing_the_first_part_of_a_two_part_level_opens_the_second()
        {
            Level();
            var questsGo = new GameObject("Quests");
            questsGo.SetActive(false);
            var gate = Set(questsGo.AddComponent<ElveTro.Gameplay.QuestSystem.Quest>(), "id", "q1");
            var next = Set(Set(questsGo.AddComponent<ElveTro.Gameplay.QuestSystem.Quest>(), "id", "q2"), "state", ElveTro.Gameplay.QuestSystem.Quest.States.Inactive);
            questsGo.AddComponent<ElveTro.Gameplay.QuestSystem.QuestSystem>();
            questsGo.SetActive(true);
            var part1 = new GameObject("part1").AddComponent<PartLevelControl>();
            // The base is put under part 1 so it is destroyed along with that part.
            home.transform.SetParent(part1.transform);
            var part2 = new GameObject("part2").AddComponent<PartLevelControl>();
            var base2 = Spot("base_elf_2", road[1], null);
            base2.transform.SetParent(part2.transform);
            var home2 = Set(base2.AddComponent<CharacterBase>(), "characterId", "elf");
            base2.SetActive(true);
            var camera = Set(new GameObject("camera").AddComponent<ElveTro.Gameplay.DoubleLevel.LevelCameraMoveControl>(), "targetPosition", new Vector2(20, 0));
            var go = new GameObject("double");
            go.SetActive(false);
            var system = go.AddComponent<DoubleLevelSystem>();
            Set(system, "part1", part1);
            Set(system, "part2", part2);
            Set(system, "cameraControl", camera);
            Set(system, "part2StartResources", new List<string> { "berry" });
            Set(system, "part2ResourcesToRemove", new List<string> { "wood" });
            Set(system, "questsToNextLevel", new List<string> { "q1" });
            Set(system, "activateQuests", new List<string> { "q2" });
            Set(system, "onSecondPartAction", new UnityEngine.Events.UnityEvent());
            go.SetActive(true);
            Bank.PutResources(new ObjectResources { { "wood", 5 } });
            Frames(2);
            Assert.False(part2.gameObject.activeSelf);

            gate.SetState(ElveTro.Gameplay.QuestSystem.Quest.States.Complete);
            ElveTro.Gameplay.QuestSystem.QuestSystem.CheckComplete();
            Assert.True(part2.gameObject.activeSelf);
            Assert.False(home.enabled);
            // Wood is removed, and berry is added starting at 0.
            Assert.Equal(new ObjectResources { { "berry", 0 } }, Bank.Resources);
            Frames(100);
            Assert.True(camera.transform.position == new Vector3(20, 0));
            Assert.Equal(ElveTro.Gameplay.QuestSystem.Quest.States.Active, next.State);
            // Part 1 is destroyed once the second part opens.
            Assert.True(part1 == null);
            var elf = ActionQueue.Workers.Single();
            // The remaining worker now belongs to the second part's base.
            Assert.Same(home2, elf.characterBase);
            Assert.True(elf.IsOnBase);
        }
        [Fact]
        public void The_input_blocker_of_a_two_part_level_leaves_the_event_hub_when_destroyed()
        {
            int listeners = Listeners(UIEventTypes.UIDialogVisibileChanged);
            // An object created active runs Awake and OnEnable at once, so the blocker subscribes
            // within this line.
            var blocker = new GameObject("blocker", typeof(BoxCollider2D), typeof(WorldUIRaycastBlocker));
            Assert.Equal(listeners + 1, Listeners(UIEventTypes.UIDialogVisibileChanged));

            UnityEngine.Object.Destroy(blocker);
            Frames(1);

            Assert.Equal(listeners, Listeners(UIEventTypes.UIDialogVisibileChanged));
        }
        [Fact]
        public void Timed_objects_upgrade_or_vanish_when_their_time_is_up()
        {
            Level();
            var chain = new GameObject("stone_chain");
            chain.SetActive(false);
            var states = new List<ObjectBehaviour>();
            foreach (var name in new[] { "stone", "stone_2" })
            {
                var state = new GameObject(name);
                state.transform.SetParent(chain.transform);
                states.Add(Set(state.AddComponent<ObjectControl>(), "objectId", "obstacle_stone"));
            }
            // Only the first state times out into an upgrade. The chain has a second state to move
            // to.
            states[0].gameObject.AddComponent<TimeoutUpgrade>();
            Set(chain.AddComponent<ChainControl>(), "states", states);
            var rubble = new GameObject("rubble");
            rubble.SetActive(false);
            Set(rubble.AddComponent<ObjectControl>(), "objectId", "obstacle_stone");
            Set(rubble.AddComponent<TimeoutRemove>(), "afterTimeoutAction", ActionType.Remove);
            chain.SetActive(true);
            rubble.SetActive(true);
            int before = 0;
            EM.StartListening(EventTypes.OnBeforeProcessTimeoutUpgrade, data => before++);
            Frames(2);

            Frames(220);
            // At 4.4 s the before-upgrade event has fired once, but the state has not changed yet.
            Assert.Equal(1, before);
            Assert.Equal(0, chain.GetComponent<ChainControl>().CurrentState);
            Assert.True(rubble != null);
            // By 5.2 s the upgrade is done and the rubble has been removed.
            Frames(40);
            Assert.Equal(1, chain.GetComponent<ChainControl>().CurrentState);
            Assert.True(rubble == null);
        }

        [Fact]
        public void Automatic_producers_pay_together_every_cycle()
        {
            Level();
            var auto = new GameObject("auto");
            auto.SetActive(false);
            auto.AddComponent<GenerateAutoSystem>();
            foreach (var id in new[] { "exchange_gold", "resource_wood" })
            {
                var go = new GameObject(id);
                go.transform.SetParent(auto.transform);
                Set(go.AddComponent<ObjectControl>(), "objectId", id);
                go.AddComponent<GenerateAuto>();
            }
            auto.SetActive(true);
            Frames(2);

            // Each 3 s cycle pays both producers together: 5 gold and 3 wood.
            Frames(150);
            Assert.Equal(5, Count("gold"));
            Assert.Equal(3, Count("wood"));
            Frames(150);
            Assert.Equal(10, Count("gold"));
        }
        [Fact]
        public void Resource_bar_shows_the_bank_and_blinks_what_is_missing()
        {
            Level();
            var bar = Ui("resources", null, false);
            var slots = new List<UIResourceItemBarView>();
            for (int i = 0; i < 3; i++)
            {
                var slot = new GameObject("slot" + i, typeof(RectTransform), typeof(Animator));
                slot.transform.SetParent(bar.transform);
                var view = slot.AddComponent<UIResourceItemBarView>();
                foreach (var field in new[] { "icon", "countText", "plusCountText" })
                {
                    var part = new GameObject(field, typeof(RectTransform));
                    part.transform.SetParent(slot.transform);
                    Set(view, field, field == "icon" ? (Component)part.AddComponent<Image>() : part.AddComponent<Text>());
                }
                slots.Add(view);
            }
            Set(bar.AddComponent<UIResourcesView>(), "resourcesView", slots);
            bar.SetActive(true);
            Frames(1);

            Bank.PutResources(new ObjectResources { { "wood", 3 }, { "berry", 1 }, { "gold", 2 } });
            // Berry gets no slot here. Wood and gold take the first two slots.
            Assert.Equal(new[] { "wood", "gold" }, slots.Take(2).Select(v => v.resName));
            Assert.Equal("wood", slots[0].GetComponentInChildren<Image>().sprite.name);
            // The slot shows what was just added, not the total.
            Assert.Equal("+3", slots[0].transform.Find("plusCountText").GetComponent<Text>().text);
            // A slot with no resource is hidden.
            Assert.False(slots[2].gameObject.activeSelf);

            EM.Trigger(ResourceEventTypes.MissingResources, new ObjectResources { { "gold", 1 } });
            Frames(5);
            // Only the slot of the missing resource changes colour.
            Assert.NotEqual(Color.white, slots[1].GetColor());
            Assert.Equal(Color.white, slots[0].GetColor());

            var listening = Listeners(ResourceEventTypes.Update);
            UnityEngine.Object.Destroy(bar);
            Frames(1);
            Assert.Equal(listening - 1, Listeners(ResourceEventTypes.Update));
        }

        // Visual helpers.
        [Fact]
        public void Animation_variant_changes_at_each_loop_also_after_the_state_is_entered_again()
        {
            var animator = new GameObject("elf", typeof(Animator)).GetComponent<Animator>();
            var randomize = ScriptableObject.CreateInstance<AnimationStateRandomize>();
            randomize.parameter = "Variant";
            // With 1000 variants, the same value repeats by chance only one time in a thousand.
            randomize.animationsCount = 1000;
            // As the engine calls it, once a frame while the state plays.
            void Play(int frames)
            {
                for (int i = 0; i < frames; i++)
                {
                    Frames(1);
                    randomize.OnStateUpdate(animator, animator.GetCurrentAnimatorStateInfo(0), 0);
                }
            }
            animator.Play("idle");
            Play(260);
            // Restarts the state at time 0, the case of a state entered again.
            animator.Play("idle", 0, 0f);
            Play(1);
            var variant = animator.GetFloat("Variant");
            Play(60);
            Assert.NotEqual(variant, animator.GetFloat("Variant"));
        }

        [Fact]
        public void Alpha_blink_disabled_in_its_pause_stays_still()
        {
            Managers();
            var go = new GameObject("glow", typeof(SpriteRenderer));
            go.SetActive(false);
            var blink = go.AddComponent<ChangeAlphaByInterval>();
            Set(blink, "randomTimeInterval", new Vector2(1, 1));
            Set(blink, "alphaInterval", new Vector2(0, 1));
            Set(blink, "delayInterval", new Vector2(2, 2));
            go.SetActive(true);
            // 75 frames are 1.5 s: past the 1 s change and inside the 2 s delay.
            Frames(75);
            blink.Disable();
            var color = go.GetComponent<SpriteRenderer>().color;
            Frames(100);
            Assert.Equal(color, go.GetComponent<SpriteRenderer>().color);
        }

        [Fact]
        public void Destroyed_sources_stop_listening_for_missing_resources()
        {
            Level();
            // Each source adds one missing-resources listener.
            int before = Listeners(ResourceEventTypes.MissingResources);
            var wood = Thing<Collect>("resource_wood", fill: go => go.AddComponent<HighlightAsSource>());
            var potions = Thing<ExchangeWithChoice>("exchange_potions", road[1], fill: go =>
            {
                Radial(go);
                Set(go.GetComponent<ExchangeWithChoice>(), "specialList", "potion_red");
                go.AddComponent<PotionHighlightAsSource>();
            });
            Frames(2);
            Assert.Equal(before + 2, Listeners(ResourceEventTypes.MissingResources));

            UnityEngine.Object.Destroy(wood.gameObject);
            UnityEngine.Object.Destroy(potions.gameObject);
            Frames(1);
            Assert.Equal(before, Listeners(ResourceEventTypes.MissingResources));
        }
    }
}
