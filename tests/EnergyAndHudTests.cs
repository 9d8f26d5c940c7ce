/*
 * Runs whole game scenes frame by frame, with simulated mouse and key input, to check the battery,
 * drones, solar cells, farms, fog chunks, quests, tutorial and HUD panels. Each test starts its
 * own game through NewGame, and every property and helper reads the current game through td. Buy
 * grants exactly the gold and metal a purchase costs, so measured balances are not disturbed.
 * Place and Click go through hover mode and a real mouse press at a ground point that Point has
 * first confirmed under the cursor. Each test ends with NoExceptions.
 */
using System.Collections.Generic;
using System.Linq;
using Logic;
using TMPro;
using UnityEngine;
using Player;
using Xunit;
using Q = Logic.QuestManager.QuestTyp;
using Res = Logic.Inventar.ResourceTyp;

namespace Game.Tests
{
    /// <summary>Energy (battery, drones, solar), farms, fog, quests, the tutorial and the HUD panels of the game scene.</summary>
    public class EnergyAndHudTests : Play
    {
        /// <summary>
        /// Set by NewGame. The properties below read through it, so a second NewGame in one test
        /// (as the quest save test does) points them all at the new game.
        /// </summary>
        private TowerDefence td;
        private UI.MainUI Ui => td.mainUi;
        private EnergyManager Energy => td.energyManager;
        /// <summary>
        /// Metal and Gold read the inventory on every access, so a test can copy them into locals
        /// and compare them after an action.
        /// </summary>
        private double Metal => td.inventar.GetResourceAmount(Res.Metal);
        private double Gold => td.inventar.GetResourceAmount(Res.Gold);

        /// <summary>
        /// Ground points inside the battery, drone hangar and solar areas, all at z = -8. The click
        /// test maps each one to the panel it alone must open, and the warning triangle is expected
        /// 3 above the battery point.
        /// </summary>
        private static readonly Vector3 AkkuArea = new Vector3(5, 0, -8), HangarArea = new Vector3(15, 0, -8), SolarArea = new Vector3(27, 0, -8);

        /// <summary>A new game with the shortcut help closed.</summary>
        private void NewGame(string name)
        {
            td = StartGame(name);
            Ui.keybordShurtcuts.Close();
        }

        /// <summary>A new game whose first tower (a Sniper) is bought, the shop closed and the Nexus placed.</summary>
        private Tower NexusPlaced(string name)
        {
            NewGame(name);
            // The tower is bought before the shop is closed because the tutorial keeps the shop
            // open until a building is bought, as the tutorial test checks.
            var sniper = Buy<Tower>("SNIPER");
            Ui.MasterMenu.BTN_Close();
            // Only the Nexus is placed. The sniper is returned unplaced, so each test decides when
            // it lands, and with it when a drone first takes off.
            Place(td.buildingManager.GetNexus, 15.5f, 1.5f);
            return sniper;
        }

        /// <summary>
        /// If the building is locked, adds its unlock price in gold and unlocks it. Then adds its
        /// metal price and buys it. Because each grant equals its price, the balances after the
        /// call match those before it. Returns the newest bought building with that
        /// ScriptableObject, so a second copy returns the new one. The cast throws if T does not
        /// match.
        /// </summary>
        private T Buy<T>(string name) where T : Building
        {
            var so = (SO.Building)td.prefabManager.GetPlacedObject(name);
            var bm = td.buildingManager;
            if (!bm.IsBuildingUnlocked(so))
            {
                td.inventar.AddResourceAmount(bm.GetBuildingUnlockPrive(so), Res.Gold);
                Assert.True(bm.TryUnlockBuilding(so));
            }
            td.inventar.AddResourceAmount(bm.GetMetalPriceOfBuilding(so), Res.Metal);
            Assert.True(bm.TryBuyBuilding(so));
            return (T)bm.BoughtBuildings.Last(b => b.Sobj == so);
        }

        /// <summary>Hover mode for the building, then a still click with its footprint centred on (x, z).</summary>
        private void Place(PlacabledObject obj, float x, float z)
        {
            td.buildingManager.StartHoverMode(obj);
            Click(new Vector3(x, 0, z));
            // A click on fog or on a blocked spot leaves the building in hover mode. Tests that
            // expect a refusal therefore call StartHoverMode and Click themselves instead of
            // Place.
            Assert.True(obj.IsObjectPlacedDown, obj.Sobj.name + " placed");
        }

        /// <summary>Puts the mouse on that ground point and holds it there while the camera settles.</summary>
        private void Point(Vector3 ground)
        {
            // For up to 100 frames, re-projects the ground point through the current camera each
            // frame, because a moving camera would make an earlier screen position hit elsewhere.
            // It returns once the game's own mouse intersection lies within 0.05 of the target;
            // otherwise the test fails.
            for (int i = 0; i < 100; i++)
            {
                Input.SetMousePosition(td.cam.WorldToScreenPoint(ground));
                Host.Frame();
                // HasValue is false when the mouse ray meets no ground, and then the loop tries
                // again.
                var hit = td.inputSheet.td.MouseIntersectionPoint;
                if (hit.HasValue && Vector3.Distance(hit.Value, ground) < 0.05f) return;
            }
            Assert.Fail("mouse not on " + ground);
        }

        private void Click(Vector3 ground)
        {
            Point(ground);
            // Press in one frame and release in the next without moving. The release frame is run
            // too, so whatever the click triggers has happened when Click returns.
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMouseButton(0, false);
            Host.Frame();
        }

        /// <summary>
        /// Both cast what Get returns for the named field, so they throw if the field holds another
        /// type. Text gives the label's text and Active gives the object's own active flag.
        /// </summary>
        private static string Text(object panel, string field) => ((TMP_Text)panel.Get(field)).text;
        private static bool Active(object owner, string field) => ((GameObject)owner.Get(field)).activeSelf;

        // ---------------------------------------------------------------- 1. battery and drones

        [Fact]
        public void SolarFillsTheBatteryAndDronesChargeTheEmptiestTower()
        {
            var sniper = NexusPlaced("Drones");
            var shotgun = Buy<Tower>("SHOTGUN");          // every tower after the first comes full: 100 of 100
            // Enough metal for TryUpgradeMaxEnergy to succeed.
            td.inventar.AddResourceAmount(12, Res.Metal);
            Assert.True(shotgun.TryUpgradeMaxEnergy());    // 100 of 300
            Assert.Equal(200, Energy.CurrentEnergy);       // a new game's battery is full
            Place(shotgun, 18, 1);
            // Placing a tower that is not full starts a drone within a second. The battery pays
            // the drone's load at takeoff, so 200 - 100 = 100 before anything is delivered.
            RunUntil(() => Energy.CurrentDroneFlyingCount == 1, 1, "the drone takes off");
            Assert.Equal(100, Energy.CurrentEnergy, 0);   // it carries its capacity: 100
            Host.RunSeconds(2);
            // 100 + 30 = 130 also shows that nothing else drains the battery during those two
            // seconds.
            Assert.Equal(100 + 2 * 15, Energy.CurrentEnergy, 0);   // one solar cell: 15 a second

            Place(sniper, 12, 1);                          // 0 of 100, while the only drone is away
            // After the first delivery the shotgun stands at 200 of 300 and still needs energy,
            // and the sniper waits at 0 of 100.
            RunUntil(() => shotgun.CurrentEnergy == 200, 30, "the shotgun charged");
            RunUntil(() => sniper.CurrentEnergy > 0, 30, "the next flight");
            Assert.Equal(100, sniper.CurrentEnergy);       // to the emptiest tower, not the first placed one
            // The shotgun stays at 200, so the second flight went wholly to the sniper.
            Assert.Equal(200, shotgun.CurrentEnergy);

            var balken = Ui.EnergyBalken;                  // the bar shows the charge
            // The bar's z scale is the battery's fraction, CurrentProEnergy.
            Assert.Equal(Energy.CurrentProEnergy, ((Transform)balken.Get("transBalken")).localScale.z, 0.01f);
            RunUntil(() => Energy.CurrentEnergy == 200, 20, "the battery full again");
            // One more frame so the bar and its labels catch up with the full battery.
            Host.Frame();
            Assert.Equal(1, ((Transform)balken.Get("transBalken")).localScale.z);
            // The value label shows the absolute charge and the percent label the fraction
            // formatted by Get.ToString.Pro.
            Assert.Equal("200", Text(balken, "txt_val"));
            Assert.Equal(Get.ToString.Pro(1), Text(balken, "txt_pro"));
            NoExceptions();
        }

        [Fact]
        public void AClickOnTheBatteryHangarOrSolarAreaOpensItsPanel()
        {
            NexusPlaced("Areas");
            // Each area point is paired with the check for the panel it should open.
            var panels = new Dictionary<Vector3, System.Func<bool>>
            {
                [AkkuArea] = () => Ui.Akku.IsPannelOpen,
                [HangarArea] = () => Ui.DroneHangar.IsPannelOpen,
                [SolarArea] = () => Ui.SolarPower.IsPannelOpen,
            };
            foreach (var area in panels.Keys)
            {
                Click(area);
                // After each click only the clicked area's panel is open, so opening one panel
                // closes the one opened before.
                foreach (var other in panels) Assert.Equal(other.Key == area, other.Value());
            }
            // Empty ground outside every area. Other tests use the same point to deselect and
            // close panels.
            Click(new Vector3(12, 0, 6));
            Assert.DoesNotContain(panels.Values, open => open());
            NoExceptions();
        }

        [Fact]
        public void EnergyUpgradesRaiseWhatTheySayAndTakeThePrice()
        {
            NewGame("Upgrades");
            td.inventar.AddResourceAmount(100, Res.Metal);
            td.inventar.AddResourceAmount(100, Res.Gold);
            // Expected balances, updated by each step below.
            double metal = Metal, gold = Gold;

            Ui.Akku.BTN_Upgrade_Capacity();                // 0.1 % of the capacity: 1 metal
            Assert.Equal(800, Energy.MaxEnergyAmount);
            // metal -= 1 updates the expected balance and yields it in one step, so each assert
            // checks that one upgrade's cost alone.
            Assert.Equal(metal -= 1, Metal);
            Ui.DroneHangar.BTN_Upgrade_DroneSpeed();       // 2^level metal
            Assert.Equal(4, Energy.DroneSpeed);
            // At level 1 the price is 2^1 = 2 metal.
            Assert.Equal(metal -= 2, Metal);
            Ui.DroneHangar.BTN_Upgrade_DroneCapacity();    // 1 % of the capacity: 1 metal
            Assert.Equal(400, Energy.DroneEnergyCapasity);
            Assert.Equal(metal -= 1, Metal);
            // With one drone: 1.4^1 + 1 = 2.4, rounded up to 3 gold.
            Ui.DroneHangar.BTN_NewDrone();                 // gold: 1.4^drones + 1, rounded up
            Assert.Equal(2, Energy.TotalDroneCount);
            Assert.Equal(gold -= 3, Gold);
            // The drone is paid in gold only, and the metal balance is unchanged.
            Assert.Equal(metal, Metal);
            NoExceptions();
        }

        [Fact]
        public void AnEmptyBatteryWarnsAndItsQuestLeadsToTheEnergyPopupAfterTheSecondSolarCell()
        {
            var sniper = NexusPlaced("Empty");
            td.inventar.AddResourceAmount(100, Res.Metal);
            Assert.True(sniper.TryUpgradeMaxEnergy());     // room for 300
            Ui.DroneHangar.BTN_Upgrade_DroneCapacity();    // a drone carries 400
            Place(sniper, 12, 1);
            // The sniper has room for 300 and a drone carries 400, but a new game's battery holds
            // 200, so the first flight takes all of it.
            RunUntil(() => Energy.IsAccuEmpty, 1, "the battery emptied by one flight");
            // One frame so the warning triangle and the quests react to the empty battery.
            Host.Frame();

            var warning = Object.FindObjectsByType<WarningDreieckAnimation>(FindObjectsSortMode.None);
            Assert.Single(warning);
            Assert.True(Vector3.Distance(new Vector3(5, 3, -8), warning[0].transform.position) < 0.5f);   // over the battery
            Assert.True(td.questManager.IsQuestVisable(Q.BuyFirstSolarPannel));
            Assert.True(td.questManager.IsQuestVisable(Q.UpgradeFirstAccu));
            var alarm = new HashSet<bool>();
            // Samples the alarm object over 60 frames. Seeing both true and false means it blinks
            // rather than staying on or off.
            for (int i = 0; i < 60; i++, Host.Frame()) alarm.Add(Active(Ui.EnergyBalken, "objAlarmBalken"));
            Assert.Equal(2, alarm.Count);                  // below 15 % the bar's alarm blinks

            // A game starts with one cell, so this buys the second, which completes the quest and
            // opens the energy popup.
            Ui.SolarPower.BTN_Buy_SolarCells();
            Assert.Equal(2, Energy.energy_SolarManager.SolarCount);
            Assert.True(td.questManager.IsQuestCompleted(Q.BuyFirstSolarPannel));
            Assert.True(Ui.EnergiePopupTutorial.IsOpen);
            NoExceptions();
        }

        // ---------------------------------------------------------------- 2. solar

        [Fact]
        public void SolarCellsCostTenMetalAndBuildersAddCellsEveryTenSeconds()
        {
            NewGame("Solar");
            var solar = Energy.energy_SolarManager;
            // Exactly one cell's price, so the second purchase below must fail.
            td.inventar.AddResourceAmount(10, Res.Metal);
            td.inventar.AddResourceAmount(1000, Res.Gold);
            double metal = Metal, gold = Gold;

            Ui.SolarPower.BTN_Buy_SolarCells();
            Assert.Equal(2, solar.SolarCount);
            Assert.Equal(metal - 10, Metal);
            Ui.SolarPower.BTN_Buy_SolarCells();            // no metal left
            Assert.Equal(2, solar.SolarCount);

            Ui.SolarPower.BTN_Buy_Bauarbeiter();           // the first builder: 1000 gold
            Assert.Equal(1, solar.BuilderCount);
            Assert.Equal(gold - 1000, Gold);
            // Nothing at 9.9 s but a cell by 10.1 s: the builder adds one cell every 10 seconds.
            Host.RunSeconds(9.9f);
            Assert.Equal(2, solar.SolarCount);
            Host.RunSeconds(0.2f);
            Assert.Equal(3, solar.SolarCount);
            Host.Frame();
            // The rate is read after a frame, once it reflects three cells at 15 each: 45.
            Assert.Equal(3 * 15, solar.EnergyPerSecond);
            // 10300 metal buys 1030 cells at 10 each, giving 3 + 1030 = 1033.
            td.inventar.AddResourceAmount(10300, Res.Metal);
            for (int i = 0; i < 1030; i++) Ui.SolarPower.BTN_Buy_SolarCells();
            Assert.Equal(1033, solar.SolarCount);
            Host.Frame();                                  // more cells than one instanced draw takes
            NoExceptions();
        }

        // ---------------------------------------------------------------- 3. farms

        [Fact]
        public void AFarmStripHighlightsUnderTheMouseAndAClickOpensItsPanelToBuyFarms()
        {
            NexusPlaced("FarmPanel");
            // The first group from the manager's farmGroups array. Its interaction object holds
            // the highlight.
            var group = ((FarmGroup[])td.farmGroupManager.Get("farmGroups"))[0];
            var highlight = (GameObject)group.Get("interaction").Get("selectObjVisualtistion");
            // The strip's ground point: x = -20 and the z that GetCamYPos gives for group 0.
            var strip = new Vector3(-20, 0, td.farmGroupManager.GetCamYPos(0));
            Assert.False(highlight.activeSelf);
            Point(strip);
            Assert.True(highlight.activeSelf);
            Click(strip);
            Assert.True(Ui.Farm.IsPannelOpen);
            // The panel holds this group as its data, so its buttons act on it.
            Assert.Same(group, Ui.Farm.Get("data"));

            // Adding 55 - Metal leaves exactly 55 metal, whatever the balance was.
            td.inventar.AddResourceAmount(55 - Metal, Res.Metal);
            Ui.Farm.BTN_OnBuy();                          // the first farm: 55 metal
            Assert.Equal(1, group.FarmCount);
            Assert.Equal(0, Metal, 3);
            // No metal is left, so this second buy changes nothing.
            Ui.Farm.BTN_OnBuy();
            Assert.Equal(1, group.FarmCount);
            Host.Frame();
            // The count label is read after a frame.
            Assert.Equal("1", Text(Ui.Farm, "txt_count"));

            // An empty-ground click closes the panel and clears the strip's highlight.
            Click(new Vector3(12, 0, 6));
            Assert.False(Ui.Farm.IsPannelOpen);
            Assert.False(highlight.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void FarmsTurnScrapIntoMetalEachCycleAndMoreFarmsWorkFaster()
        {
            NewGame("Farming");
            // 0.1 s frames keep cycle timings accurate to a tenth of a second.
            Host.FrameStep = 0.1f;
            var group = ((FarmGroup[])td.farmGroupManager.Get("farmGroups"))[0];
            td.inventar.AddResourceAmount(55, Res.Metal);
            Assert.True(group.TryBuyFarm());
            td.inventar.AddResourceAmount(30, Res.ScrapMetal);
            double metal = Metal;

            // One frame starts the first cycle: 30 - 20 = 10 scrap left, for 2 metal.
            Host.Frame();                                  // a cycle takes 10 scrap for each metal it yields
            Assert.Equal(10, td.inventar.GetResourceAmount(Res.ScrapMetal), 3);
            float start = Time.time;
            RunUntil(() => Metal > metal, 11, "the first cycle");
            // The first cycle takes ten seconds to within a second.
            Assert.Equal(10, Time.time - start, 0);
            Assert.Equal(metal + 2, Metal, 3);

            metal = Metal;                                 // the next cycle runs on the last 10 scrap: half a batch
            // GetNextFarmPrice(0) is granted exactly, so the second farm costs the test nothing in
            // measured metal.
            td.inventar.AddResourceAmount(group.GetNextFarmPrice(0), Res.Metal);
            Assert.True(group.TryBuyFarm());
            start = Time.time;
            RunUntil(() => Metal > metal, 11, "the second cycle");
            // The range leaves room for the 0.1 s frame step.
            Assert.InRange(Time.time - start, 9.0f, 9.25f); // two farms: 8.75 % faster
            // The last 10 scrap yield 1 metal, and no scrap is left.
            Assert.Equal(metal + 1, Metal, 3);
            Assert.Equal(0, td.inventar.GetResourceAmount(Res.ScrapMetal), 3);

            double rate = 0;                               // farm 51 starts a new block of 50: the rate rises by 10 %
            while (group.FarmCount < 51)
            {
                // The rate is read before each purchase. When FarmCount is 50, the last pass
                // records the rate for 50 farms and then buys the 51st, so the check below
                // compares 51 farms against 50.
                rate = group.OutputCount / group.ProductionTime;
                td.inventar.AddResourceAmount(group.GetNextFarmPrice(0), Res.Metal);
                Assert.True(group.TryBuyFarm());
            }
            Assert.Equal(1.1, group.OutputCount / group.ProductionTime / rate, 6);
            NoExceptions();
        }

        // ---------------------------------------------------------------- 4. fog

        private FogChunkManager.Chunk Chunk(int x, int y) => td.fogChunkManager.GetAllChunks.Single(c => c.ChunkPos == new Vector2Int(x, y));

        [Fact]
        public void AChunkLightsUpUnderTheMouseAndAClickSelectsItForSaleForGold()
        {
            NexusPlaced("Fog");
            // The chunk containing the ground point (5, 0, 5).
            var chunk = Chunk(0, 0);
            Point(new Vector3(5, 0, 5));
            // Only the chunk under the mouse shows its hover object; its neighbour in row 1 does
            // not.
            Assert.True(Active(chunk.Gfx, "obj_Hovered"));
            Assert.False(Active(Chunk(0, 1).Gfx, "obj_Hovered"));
            Click(new Vector3(5, 0, 5));
            // The click selects the chunk and opens its panel, whose data is that chunk.
            Assert.True(Active(chunk.Gfx, "obj_Sleected"));
            Assert.True(Ui.Chunk.IsPannelOpen);
            Assert.Same(chunk, Ui.Chunk.Get("data"));
            Assert.Equal(3, td.fogChunkManager.GetPrice(chunk.ChunkPos));   // row 0: 4.4^0 * 2, rounded, + 1

            // Leaves exactly 2 gold, one short of the price of 3.
            td.inventar.AddResourceAmount(2 - Gold, Res.Gold);
            Ui.Chunk.BTN_Buy();                            // 2 gold are not enough
            Assert.False(chunk.IsBought);
            Assert.True(Ui.Chunk.IsPannelOpen);
            // Gold now matches the price, so the purchase succeeds, closes the panel and leaves 0.
            td.inventar.AddResourceAmount(1, Res.Gold);
            Ui.Chunk.BTN_Buy();
            Assert.True(chunk.IsBought);
            Assert.False(Ui.Chunk.IsPannelOpen);
            Assert.Equal(0, Gold, 3);
            Assert.False(td.fogChunkManager.IsPosInsideFogOfWar(new Vector2Int(5, 5)));
            // Another chunk in row 0 costs the same 3, so the price follows the row and not the
            // column or the count already bought.
            Assert.Equal(3, td.fogChunkManager.GetPrice(new Vector2Int(3, 0)));
            // Row 1: 4.4^1 * 2 = 8.8, rounded to 9, plus 1 = 10.
            Assert.Equal(10, td.fogChunkManager.GetPrice(new Vector2Int(0, 1)));
            NoExceptions();
        }

        [Fact]
        public void TheSpawnBandCannotBeBoughtAndBuildingsCannotBePlacedInFog()
        {
            var sniper = NexusPlaced("FogRules");
            // So much gold that the price is never why a purchase fails below.
            td.inventar.AddResourceAmount(1e6, Res.Gold);
            var spawnRow = Chunk(0, 2);                    // the first crystal's enemies spawn from row 2 on
            // A point in the row-2 chunk gets no hover, and a click there opens no panel.
            Point(new Vector3(5, 0, 25));
            Assert.False(Active(spawnRow.Gfx, "obj_Hovered"));
            Click(new Vector3(5, 0, 25));
            Assert.False(Ui.Chunk.IsPannelOpen);
            // The manager refuses the spawn band even with enough gold, while row 1 can still be
            // bought.
            Assert.False(td.fogChunkManager.TryBuyChunk(spawnRow.ChunkPos));
            Assert.True(td.fogChunkManager.TryBuyChunk(new Vector2Int(0, 1)));

            // Hover mode is started directly because Place would fail the test on the refused
            // click.
            td.buildingManager.StartHoverMode(sniper);
            Host.Frame();                                  // in hover mode the fog shows
            // The unbought chunk (0, 0) shows fog and (1, 0) does not.
            Assert.True(Active(Chunk(0, 0).Gfx, "obj_Fog"));
            Assert.False(Active(Chunk(1, 0).Gfx, "obj_Fog"));
            // A click inside fog does not place the tower and leaves hover mode running.
            Click(new Vector3(5, 0, 1));
            Assert.False(sniper.IsObjectPlacedDown);
            Assert.True(td.placingPlaceableObjManager.HoverModeActiv);

            // Once (0, 0) is bought, the same click places the tower.
            Assert.True(td.fogChunkManager.TryBuyChunk(new Vector2Int(0, 0)));
            Click(new Vector3(5, 0, 1));
            Assert.True(sniper.IsObjectPlacedDown);
            // With hover mode over, the fog is hidden again, even on the unbought row 2.
            Assert.False(Active(Chunk(0, 2).Gfx, "obj_Fog"));
            NoExceptions();
        }

        // ---------------------------------------------------------------- 5. quests

        /// <summary>After two frames (one quest may wait for another): the quests that show, each with a visible slot in UI.Quest under its text.</summary>
        private Q[] Shown()
        {
            Host.Frames(2);
            // Q.Count is left out. Enum.GetValues returns values in ascending order, so the
            // expected arrays in the tests list quests in enum order.
            var shown = System.Enum.GetValues<Q>().Where(q => q != Q.Count && td.questManager.IsQuestVisable(q)).ToArray();
            var slots = (Dictionary<Q, UI.QuestSlot>)Ui.Quest.Get("slots");
            foreach (var q in shown)
            {
                // The slots indexer throws if a shown quest has no slot. Each slot's text must
                // match the quest's translation.
                Assert.True(slots[q].isVisable, q + " shown");
                Assert.Equal(Sprache.LanguageManager.To.TranslateQuest(q), Text(slots[q], "txt_Quest"));
            }
            return shown;
        }

        [Fact]
        public void QuestsWalkTheTutorialChainThenHintAndAreSavedAndLoaded()
        {
            NewGame("Quests");
            var quests = td.questManager;
            var bm = td.buildingManager;
            var sniperSo = (SO.Building)td.prefabManager.GetPlacedObject("SNIPER");
            // Setting up its anchors keeps the quest list where the scene put it among its siblings.
            Assert.Equal(0, ((ElasticLayoutGroup)Ui.Quest.Get("elasticLayoutGroup")).transform.GetSiblingIndex());
            Assert.Equal(new[] { Q.UnlockFirstTower }, Shown());
            // No gold is added, so the new game's own gold pays this unlock.
            Assert.True(bm.TryUnlockBuilding(sniperSo));
            Assert.Equal(new[] { Q.BuyFirstTower }, Shown());
            td.inventar.AddResourceAmount(10, Res.Metal);
            Assert.True(bm.TryBuyBuilding(sniperSo));
            Assert.Equal(new[] { Q.CloseBuyNewBuilidingPannel }, Shown());
            Ui.MasterMenu.BTN_Close();
            // Closing the shop shows two quests at once.
            Assert.Equal(new[] { Q.PlaceYourFirstTower, Q.PlaceNexus }, Shown());
            var sniper = bm.BoughtTowers.Single();
            Place(sniper, 12, 1);
            // Placing the tower completes its quest and adds the wait for energy.
            Assert.Equal(new[] { Q.PlaceNexus, Q.WaitTillEnergyIsDeliverd }, Shown());
            RunUntil(() => quests.IsQuestCompleted(Q.WaitTillEnergyIsDeliverd), 20, "energy delivered");
            Assert.Equal(new[] { Q.PlaceNexus }, Shown());
            Place(bm.GetNexus, 15.5f, 1.5f);
            Assert.Equal(new[] { Q.StartWave }, Shown());
            Assert.True(td.prefabManager.obj_arrow_startWave.activeSelf);

            Ui.Clicker.BTN_StartNextWave();                // the chain is done: the hints begin (12 metal buy a bank)
            Assert.Equal(new[] { Q.VerteidiegeNexus, Q.BuyFirstBank }, Shown());
            // Both StartWave and QuestGroup1 must count as completed.
            Assert.True(quests.IsQuestCompleted(Q.QuestGroup1, Q.StartWave));
            Assert.False(td.prefabManager.obj_arrow_startWave.activeSelf);
            var slots = (Dictionary<Q, UI.QuestSlot>)Ui.Quest.Get("slots");
            // After 1.1 s the completed StartWave slot is hidden.
            Host.RunSeconds(1.1f);                         // a completed quest fills its bar, then hides
            Assert.False(slots[Q.StartWave].isVisable);
            // Ten gold makes a chunk affordable, which brings up the chunk quest.
            td.inventar.AddResourceAmount(10, Res.Gold);   // a chunk can be bought
            Assert.Contains(Q.BuyNewChunk, Shown());

            Press(KeyCode.Escape);
            Ui.EscMenu.BTN_Save();
            // ToArray copies the saved states, so the reloaded game cannot change the snapshot.
            var saved = ((Logic.QuestManager.QuestStausTyp[])quests.Get("quests")).ToArray();
            // A new game with the same name comes back with the saved quest states, as the asserts
            // below check.
            NewGame("Quests");
            var loaded = (Logic.QuestManager.QuestStausTyp[])td.questManager.Get("quests");
            // saved during the wave: "defend the Nexus" is dropped and "start the wave" offered again
            Assert.Equal(Logic.QuestManager.QuestStausTyp.Invisable, loaded[(int)Q.VerteidiegeNexus]);
            Assert.Equal(Logic.QuestManager.QuestStausTyp.Visable, loaded[(int)Q.StartWave]);
            // The two expected changes are copied into the snapshot, so the comparison requires
            // every other quest state to return unchanged.
            saved[(int)Q.VerteidiegeNexus] = loaded[(int)Q.VerteidiegeNexus];
            saved[(int)Q.StartWave] = loaded[(int)Q.StartWave];
            Assert.Equal(saved, loaded);
            Assert.Contains(Q.StartWave, Shown());
            Assert.True(td.prefabManager.obj_arrow_startWave.activeSelf);
            NoExceptions();
        }

        // ---------------------------------------------------------------- 6. tutorial

        [Fact]
        public void TheTutorialHoldsTheShopOpenUntilATowerIsBoughtThenMovesItsArrowsOn()
        {
            NewGame("Tutorial");
            var arrows = Ui.TutorialManager;
            string[] names = { "obj_arrow_closeMasterUI", "obj_arrow_openPlaceBuildingUI", "obj_arrow_PlaceNexusOrTower" };
            // Returns the one active arrow's name, or null. SingleOrDefault throws if two are
            // active, so it also checks that at most one arrow shows.
            string Arrow() => names.SingleOrDefault(n => Active(arrows, n));
            Host.Frame();
            Assert.Equal(Logic.TutorialManager.Status.BuyFirstBuilding, td.tutorialManager.status);
            Assert.True(Ui.MasterMenu.IsUiOpen);
            // The shop's close button is hidden at first.
            Assert.False(Active(arrows, "obj_btn_masterMenu_X"));
            // Both ways of closing are tried, yet the shop stays open while nothing has been
            // bought.
            Ui.MasterMenu.BTN_Close();
            Ui.MasterMenu.MainCloseUI();
            Host.Frame();
            Assert.True(Ui.MasterMenu.IsUiOpen);

            var sniper = Buy<Tower>("SNIPER");
            Host.Frame();
            Assert.Equal("obj_arrow_closeMasterUI", Arrow());
            // After the purchase the close button appears and the arrow points at it.
            Assert.True(Active(arrows, "obj_btn_masterMenu_X"));
            Ui.MasterMenu.BTN_Close();
            Host.Frame();
            Assert.Equal("obj_arrow_openPlaceBuildingUI", Arrow());
            Ui.BuildingInventar.BTN_Open();
            Host.Frame();
            Assert.Equal("obj_arrow_PlaceNexusOrTower", Arrow());
            Place(td.buildingManager.GetNexus, 15.5f, 1.5f);
            Place(sniper, 12, 1);
            // Once both are placed, the tutorial waits for the drone's delivery and shows no
            // arrow.
            Assert.Equal(Logic.TutorialManager.Status.WaitTillTowerHasEnergy, td.tutorialManager.status);
            Assert.Null(Arrow());
            RunUntil(() => td.tutorialManager.status == Logic.TutorialManager.Status.End, 20, "the tutorial's end");
            Assert.True(sniper.CurrentEnergy >= 99);
            // At the tutorial's end the shop is closed.
            Assert.False(Ui.MasterMenu.IsUiOpen);

            // The click selects the tower, and the two buttons demolish it.
            Click(new Vector3(12, 0, 1));                  // the only tower demolished: the quests go back to buying one
            Ui.BuildingInfo.BTN_DestroyBuilding();
            Ui.BuildingInfo.BTN_DestroyBuilding_Confirm();
            Assert.Equal(new[] { Q.BuyFirstTower }, Shown());
            NoExceptions();
        }

        // ---------------------------------------------------------------- 7. HUD

        [Fact]
        public void EnemyInfoCountsTheLivingEnemiesPerType()
        {
            var sniper = NexusPlaced("EnemyInfo");
            Place(sniper, 12, 1);
            // The sniper is charged first so it can shoot during the wave.
            RunUntil(() => sniper.HasFullEnergy, 20, "the sniper charged");
            var slots = (EnemyInfoSlot[])Ui.EnemyInfoPannel.Get("slots");
            BuildingSteps.StartWave(td);                   // level 1 wave 1: four Krabbler
            // One slot per enemy type. A type with no living enemy shows an empty count.
            Assert.Equal(new[] { "4", "", "" }, slots.Select(slot => Text(slot, "txt_enemyAliveCount")));
            Assert.NotEqual("???", Text(slots[1], "txt_hp"));
            // A type not yet met shows ??? for its hit points.
            Assert.Equal("???", Text(slots[2], "txt_hp"));   // the Brocken comes in level 2
            RunUntil(() => sniper.KillCounter == 1, 60, "a kill");
            Host.Frame();
            // One kill lowers the Krabbler count from 4 to 3.
            Assert.Equal("3", Text(slots[0], "txt_enemyAliveCount"));

            Assert.True(Active(Ui.EnemyInfoPannel, "mainObjPannel"));
            Ui.Akku.MainOpenUi();                          // it gives way to the building panels
            Host.Frame();
            Assert.False(Active(Ui.EnemyInfoPannel, "mainObjPannel"));
            NoExceptions();
        }

        [Fact]
        public void TowerEnergyListsThePlacedTowersThatAreNotFull()
        {
            var sniper = NexusPlaced("TowerEnergy");
            Place(sniper, 12, 1);
            // The manager's map from each placed tower to its slot.
            var slots = (Dictionary<Tower, UI.TowerEnergy_TowerSlot>)Ui.TowerEnergy_Manager.Get("currntSlots");
            RunUntil(() => sniper.HasFullEnergy, 20, "the sniper charged");
            Host.Frame();
            // A full tower's slot is hidden.
            Assert.False(slots[sniper].gameObject.activeSelf);
            BuildingSteps.StartWave(td);
            RunUntil(() => !sniper.HasFullEnergy, 30, "shots spend energy");
            Host.Frames(2);
            // Once a shot spends energy, the slot shows and points at the sniper.
            Assert.True(slots[sniper].gameObject.activeSelf);
            Assert.Same(sniper, slots[sniper].Tower);
            Assert.Equal(0, Energy.CurrentDroneFlyingCount);   // drones fly between waves only
            // The slot's bar height is the tower's fraction, CurrentProEnergy.
            Assert.Equal(sniper.CurrentProEnergy, ((Transform)slots[sniper].Get("transLadebalken")).localScale.y, 0.01f);
            RunUntil(() => td.waveManager.status == WaveManager.StatusTyp.Inactive, 60, "the wave's end");
            Host.Frame();
            // After the wave the slot stays visible until the drones have refilled the tower.
            Assert.True(slots[sniper].gameObject.activeSelf);
            RunUntil(() => sniper.HasFullEnergy, 20, "the sniper recharged");
            Host.Frame();
            Assert.False(slots[sniper].gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void FlyingTextsShowTheEnergyMovesAndGoBackToThePoolAfterFiveSeconds()
        {
            var sniper = NexusPlaced("FlyingText");
            // The flying texts are taken from this pool and placed under pool.Parent while on
            // screen.
            var pool = (Pool)Ui.FlyingTextManager.Get("pool");
            Place(sniper, 12, 1);
            RunUntil(() => Energy.CurrentDroneFlyingCount == 1, 1, "the drone takes off");
            var text = pool.Parent.GetChild(0);
            // The takeoff text shows the 100 that leaves the battery.
            Assert.Contains("-100", text.GetComponent<TextMeshProUGUI>().text);
            var onScreen = text.position;
            float shown = Time.time;
            Host.RunSeconds(1);
            Assert.True(text.position.y > onScreen.y);     // it rises and fades
            Assert.True(text.GetComponent<CanvasGroup>().alpha < 1);
            // A text counts as returned once it has left the pool's parent, 5 s after it appeared,
            // give or take 0.05 s, and inactive.
            RunUntil(() => text.parent != pool.Parent, 5, "the text given back");
            Assert.Equal(5, Time.time - shown, 0.05f);
            Assert.False(text.gameObject.activeSelf);
            RunUntil(() => sniper.CurrentEnergy > 0, 20, "the delivery");
            // The delivery shows +100 on the newest text.
            Assert.Contains("+100", pool.Parent.GetChild(0).GetComponent<TextMeshProUGUI>().text);
            NoExceptions();
        }

        [Fact]
        public void TheRangeCircleFollowsTheSelectedTowerAndTheInfoIconTheNexus()
        {
            var sniper = NexusPlaced("Selection");
            Place(sniper, 12, 1);
            var circle = td.prefabManager.obj_TowerRangeVisualisationCircle.transform;
            var icon = td.prefabManager.tower_info_icon;
            // Before any selection the range circle is hidden.
            Host.RunSeconds(0.5f);
            Assert.False(circle.gameObject.activeSelf);
            Click(new Vector3(12, 0, 1));
            Host.RunSeconds(1);
            Assert.True(circle.gameObject.activeSelf);
            // The circle's x scale equals the sniper's range, and it sits at the tower's ground
            // position with height ignored.
            Assert.Equal(((Logic.Towers.Sniper)sniper).GetRange(), circle.localScale.x, 0.01f);
            Assert.True(Vector3.Distance(new Vector3(sniper.transform.position.x, 0, sniper.transform.position.z), circle.position) < 0.01f);
            Assert.False(icon.gameObject.activeSelf);

            var nexus = td.buildingManager.GetNexus;
            // Selecting the Nexus hides the circle and puts the info icon at the Nexus.
            Click(new Vector3(15.5f, 0, 1.5f));
            Host.RunSeconds(0.5f);
            Assert.False(circle.gameObject.activeSelf);
            Assert.True(icon.gameObject.activeSelf);
            Assert.Equal(nexus.transform.position, icon.transform.position);
            // An empty-ground click hides the icon.
            Click(new Vector3(12, 0, 6));
            Assert.False(icon.gameObject.activeSelf);
            NoExceptions();
        }

        [Fact]
        public void StatisticsPlotsTwentySeriesOfTenValues()
        {
            NewGame("Statistics");
            var statistics = Find<UI.Statistics>();
            // The private temp field: 20 series of 10 values, each between 0 and 1.
            var series = (List<float>[])statistics.Get("temp");
            Assert.Equal(20, series.Length);
            Assert.All(series, values => Assert.Equal(10, values.Count));
            Assert.All(series.SelectMany(v => v), value => Assert.InRange(value, 0, 1));
            // The last series must match the first ten values of the plotter's buffer.
            Assert.Equal(series[19], ((float[])statistics.Get("ploter").Get("buffer").Get("data")).Take(10));   // handed to the shader last
            var texture = (RenderTexture)((UnityEngine.UI.RawImage)statistics.Get("rawImage")).texture;
            // The plot renders into a 1000 by 1000 RenderTexture with random write enabled, which
            // a compute shader needs to write into it.
            Assert.Equal((1000, 1000, true), (texture.width, texture.height, texture.enableRandomWrite));
            NoExceptions();
        }
    }
}
