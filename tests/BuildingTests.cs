/*
 * Runs end-to-end xUnit scenarios for the building features against the game, advanced frame by
 * frame: each test starts its own named save with StartGame, drives it with simulated keys, scroll
 * and mouse through Input and Host, and then asserts on camera, shop, grid, inventory and panel
 * state. Input only takes effect once game time moves on through Host.Frame or Host.RunSeconds, so
 * every input step is followed by one of them before the check. Private panel and manager fields
 * are reached by name through Get and Set. The statically imported BuildingSteps helpers (Place,
 * Click, MouseAt, Cell, ShopSlot, InventarSlot) do the common moves, and each test ends with
 * NoExceptions.
 */
using System;
using System.Linq;
using Logic;
using Sprache;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Player;
using Xunit;
using static Game.Tests.BuildingSteps;
using Res = Logic.Inventar.ResourceTyp;

namespace Game.Tests
{
    /// <summary>Issue 6: camera, shop, placing, moving the Nexus, inspecting and upgrading, power-up, demolishing.</summary>
    public class BuildingTests : Play
    {
        private static double Metal(TowerDefence td) => td.inventar.GetResourceAmount(Res.Metal);
        private static double Gold(TowerDefence td) => td.inventar.GetResourceAmount(Res.Gold);

        /// <summary>
        /// Presses the key, runs the given seconds of game time with it held, releases it, then
        /// runs half a second more so the caller measures after the release has been processed.
        /// </summary>
        private static void Hold(KeyCode key, float seconds)
        {
            Input.SetKey(key, true);
            Host.RunSeconds(seconds);
            Input.SetKey(key, false);
            Host.RunSeconds(0.5f);
        }

        /// <summary>
        /// Sets the scroll delta anew before each frame, one notch per frame, and then lets one
        /// second of game time pass before the caller reads the camera.
        /// </summary>
        private static void Scroll(float y, int notches)
        {
            for (int i = 0; i < notches; i++)
            {
                Input.SetScroll(new Vector2(0, y));
                Host.Frame();
            }
            Host.RunSeconds(1);
        }

        /// <summary>A new game with the first Sniper bought, the Nexus placed at (14,0) and the Sniper at (11,0).</summary>
        private static (TowerDefence td, Tower sniper, Nexus nexus) NexusAndSniperPlaced(string save)
        {
            var td = StartGame(save);
            var sniper = BuyFirstSniper(td);
            var nexus = td.buildingManager.GetNexus;
            Place(td, nexus, 14, 0);
            Place(td, sniper, 11, 0);
            Assert.True(nexus.IsObjectPlacedDown && sniper.IsObjectPlacedDown);
            return (td, sniper, nexus);
        }

        [Fact]
        public void CameraMovesRotatesPansZoomsAndGlidesUnlessAPanelBlocksIt()
        {
            var td = StartGame("Camera");
            var cam = td.cam.transform;
            // One second of game time passes first, so the check below sees the panels as they
            // stand after start-up.
            Host.RunSeconds(1);
            // The shortcut help and the shop (held open by the tutorial until a tower is bought) block the camera.
            Assert.True(td.mainUi.MasterMenu.IsUiOpen);
            // Half a second of W and five scroll notches must leave the camera within 0.001 of
            // this position.
            var blocked = cam.position;
            Hold(KeyCode.W, 0.5f);
            Scroll(1, 5);
            Assert.True(Vector3.Distance(blocked, cam.position) < 1e-3f, "a blocking panel keeps the camera still");

            BuyFirstSniper(td);
            // Forward is the camera's view flattened onto the ground plane and normalized, and
            // right is forward turned a quarter turn about y as (f.z, 0, -f.x). A camera looking
            // along +z gives forward (0,0,1) and right (1,0,0).
            Vector3 forward = new Vector3(cam.forward.x, 0, cam.forward.z).normalized, right = new Vector3(forward.z, 0, -forward.x);
            foreach (var (key, direction) in new[] { (KeyCode.W, forward), (KeyCode.D, right), (KeyCode.S, -forward), (KeyCode.A, -right) })
            {
                var before = LookAt(td.cam);
                Hold(key, 0.25f);
                // Each key held for a quarter second must move the look-at point more than 5 units
                // along its own direction, measured by the dot product with that direction.
                Assert.True(Vector3.Dot(LookAt(td.cam) - before, direction) > 5, key + " moves the camera its way");
            }

            var lookAt = LookAt(td.cam);
            float yaw = cam.eulerAngles.y;
            Hold(KeyCode.E, 0.5f);
            // DeltaAngle takes the wrap at 360 into account: a yaw of 10 that becomes 325 gives
            // -45. So E must turn the camera by about 45 degrees one way, and Q must turn it back
            // to within 1 degree.
            Assert.InRange(Mathf.DeltaAngle(yaw, cam.eulerAngles.y), -47, -43);
            Hold(KeyCode.Q, 0.5f);
            Assert.InRange(Mathf.DeltaAngle(yaw, cam.eulerAngles.y), -1, 1);
            Assert.True(Vector3.Distance(lookAt, LookAt(td.cam)) < 0.1f, "rotating orbits the look-at point");

            // Right-drag: the ground point grabbed stays under the cursor.
            var grabbed = Cell(12, 6);
            // The cursor starts over the cell's screen point and, with the right button held,
            // moves (20, 10) pixels per frame for ten frames, (200, 100) in all.
            var screen = td.cam.WorldToScreenPoint(grabbed);
            MouseAt(td, grabbed);
            Input.SetMouseButton(1, true);
            for (int i = 1; i <= 10; i++)
            {
                Input.SetMousePosition(screen + new Vector3(20 * i, 10 * i, 0));
                Host.Frame();
            }
            Input.SetMouseButton(1, false);
            Host.Frame();
            // After the drag, the ground point under the cursor must still be the grabbed one
            // within 0.1, while the look-at point has moved more than 2 units.
            Assert.True(Vector3.Distance(grabbed, td.inputSheet.td.MouseIntersectionPoint.Value) < 0.1f, "the grabbed point follows the cursor");
            Assert.True(Vector3.Distance(lookAt, LookAt(td.cam)) > 2, "right-drag pans");

            // The camera's height must end at 8 after twenty notches in and at 256 after twenty
            // out. The last argument rounds both values to 1 and 0 decimal places before
            // comparing.
            Scroll(1, 20);
            Assert.Equal(8, cam.position.y, 1);
            Scroll(-1, 20);
            Assert.Equal(256, cam.position.y, 0);

            // Icon n glides to targets[n - 2]: icon 2 goes to x = -20 with z taken from
            // GetCamYPos(0), and icons 3 to 5 go to fixed points on z = -8. Each glide must land
            // within 2 seconds at height 16.
            var targets = new[] { new Vector3(-20, 0, td.farmGroupManager.GetCamYPos(0)), new Vector3(27, 0, -8), new Vector3(5, 0, -8), new Vector3(15, 0, -8) };
            for (int icon = 2; icon <= 5; icon++)
            {
                td.mainUi.IconMenu.BTN_Icon(icon);
                Host.RunSeconds(2);
                Assert.True(Vector3.Distance(targets[icon - 2], LookAt(td.cam)) < 0.1f, $"icon {icon} glides to its target");
                Assert.Equal(16, cam.position.y, 1);
            }
            NoExceptions();
        }

        [Fact]
        public void ShopUnlocksWithGoldAndSellsForRisingMetalPrices()
        {
            var td = StartGame("Shop");
            var menu = td.mainUi.MasterMenu;
            var bm = td.buildingManager;
            // The shortcut help is closed first so that only the shop keeps the menu open.
            // BTN_Close must then still leave the menu open while the tutorial waits.
            td.mainUi.keybordShurtcuts.Close();
            Assert.True(menu.IsUiOpen);
            menu.BTN_Close();
            Assert.True(menu.IsUiOpen);

            // While the tutorial waits for the first tower, only a first-building tower can be had.
            var glue = ShopSlot(td, "GLUEGUN");
            // The Glue Gun is not a first-building tower, so its buy button neither unlocks it nor
            // spends the 1 gold held at start.
            glue.BTN_Buy();
            Assert.False(bm.IsBuildingUnlocked(glue.sobj));
            Assert.Equal(1, Gold(td), 3);

            var sniper = ShopSlot(td, "SNIPER");
            // The first press unlocks the Sniper for the 1 gold and the second press buys one.
            // Metal falls from the 5 held at start, as the last test asserts, to 2, so the first
            // Sniper costs 3 metal.
            sniper.BTN_Buy();
            Assert.True(bm.IsBuildingUnlocked(sniper.sobj));
            Assert.Equal(0, Gold(td), 3);
            sniper.BTN_Buy();
            Assert.Equal(1, bm.BoughtTowersCount);
            Assert.Equal(2, Metal(td), 3);

            // The second Sniper costs 5 metal, the Shotgun's unlock 1 gold: neither is there.
            sniper.BTN_Buy();
            var shotgun = ShopSlot(td, "SHOTGUN");
            shotgun.BTN_Buy();
            Assert.Equal(1, bm.BoughtTowersCount);
            Assert.False(bm.IsBuildingUnlocked(shotgun.sobj));
            Assert.Equal(2, Metal(td), 3);
            Assert.Equal(0, Gold(td), 3);

            // With a tower bought, BTN_Close now closes the menu, and icons 1 and 0 reopen it on
            // the Buildings and Tower panels.
            menu.BTN_Close();
            Assert.False(menu.IsUiOpen);
            td.mainUi.IconMenu.BTN_Icon(1);
            Assert.Equal(UI.MasterMenu.PannelTyp.Buildings, menu.currentPannelTyp);
            td.mainUi.IconMenu.BTN_Icon(0);
            Assert.Equal(UI.MasterMenu.PannelTyp.Tower, menu.currentPannelTyp);
            Assert.True(menu.IsUiOpen);

            // The 12 metal pays the second Sniper's 5, leaving 7.
            td.inventar.AddResourceAmount(10, Res.Metal);
            sniper.BTN_Buy();
            Assert.Equal(2, bm.BoughtTowersCount);
            Assert.Equal(7, Metal(td), 3);
            NoExceptions();
        }

        [Fact]
        public void BoughtBuildingFollowsTheMouseAndIsPlacedOnlyOnFreeUnfoggedCells()
        {
            var td = StartGame("Place");
            var sniper = BuyFirstSniper(td);
            var nexus = td.buildingManager.GetNexus;
            var placing = td.placingPlaceableObjManager;
            var grid = td.placableObjectManager.gridControler.CompleteGrid;
            Place(td, nexus, 14, 0);
            Assert.Equal((14, 0), (nexus.X, nexus.Y));

            // BTN_Place on the inventory slot enters hover mode. The hover cell is one less than
            // the world point in both axes: (13, 6) gives (12, 5) and (14, 6) gives (13, 5). After
            // half a second the model stands at the world point.
            InventarSlot(td, sniper).BTN_Place();
            Assert.True(placing.HoverModeActiv);
            MouseAt(td, new Vector3(13, 0, 6));
            Assert.Equal((12, 5), (sniper.Hover_X, sniper.Hover_Y));
            MouseAt(td, new Vector3(14, 0, 6));
            Host.RunSeconds(0.5f);
            Assert.Equal((13, 5), (sniper.Hover_X, sniper.Hover_Y));
            Assert.True(Vector3.Distance(new Vector3(14, 0, 6), sniper.transform.position) < 0.01f, "the model follows the hover cell");

            // Three left clicks must all be refused: the one on the Nexus, the one in fog, and the
            // press that moves 30 pixels before release. Hover mode therefore stays on with
            // nothing placed.
            Click(td, 0, new Vector3(15, 0, 1)); // on the Nexus
            Click(td, 0, new Vector3(5, 0, 1));  // in the fog of chunk (0,0)
            var press = td.cam.WorldToScreenPoint(new Vector3(12, 0, 1)); // free, but the click drags 30 pixels
            MouseAt(td, new Vector3(12, 0, 1));
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMousePosition(press + new Vector3(30, 0, 0));
            Host.Frame();
            Input.SetMouseButton(0, false);
            Host.Frame();
            Assert.True(placing.HoverModeActiv);
            Assert.False(sniper.IsObjectPlacedDown);
            // A right click leaves hover mode, hides the unplaced Sniper and leaves cell (4, 0)
            // empty.
            Click(td, 1, new Vector3(5, 0, 1));
            Assert.False(placing.HoverModeActiv);
            Assert.False(sniper.IsObjectPlacedDown || sniper.gameObject.activeSelf);
            Assert.Null(grid.GetObjAt(4, 0));

            Place(td, sniper, 11, 0);
            Assert.True(sniper.IsObjectPlacedDown);
            // Placed with its origin at (11, 0), the Sniper also occupies cell (12, 1), so its
            // footprint spans more than one cell.
            Assert.Same(sniper, grid.GetObjAt(12, 1));

            // During a wave hover mode is refused with a flying text.
            td.inventar.AddResourceAmount(10, Res.Metal);
            Assert.True(td.buildingManager.TryBuyBuilding((SO.Building)td.prefabManager.GetPlacedObject("SMALL BANK")));
            var bank = td.buildingManager.BoughtBuildings.OfType<Bank>().Single();
            td.mainUi.Clicker.BTN_StartNextWave();
            Host.Frame();
            Assert.Equal(WaveManager.StatusTyp.Active, td.waveManager.status);
            InventarSlot(td, bank).BTN_Place();
            Assert.False(placing.HoverModeActiv);
            Assert.Contains(FlyingTexts(td), t => t.Contains(LanguageManager.To.FlyingText_GebäudeKannNachDerWelleVerschobenWerden()));
            NoExceptions();
        }

        [Fact]
        public void StillRightClickPicksUpTheNexusButNoOtherBuilding()
        {
            var (td, sniper, nexus) = NexusAndSniperPlaced("Move");
            var grid = td.placableObjectManager.gridControler.CompleteGrid;

            // Cell (15, 1) lies inside the Nexus placed at (14, 0), and a still right click there
            // picks it up. The left click at (18.5, 2.5) puts its origin at (17, 1), freeing (14,
            // 0) and filling (19, 3).
            Click(td, 1, Cell(15, 1));
            Assert.True(td.placingPlaceableObjManager.HoverModeActiv);
            Click(td, 0, new Vector3(18.5f, 0, 2.5f));
            Assert.False(td.placingPlaceableObjManager.HoverModeActiv);
            Assert.Equal((17, 1), (nexus.X, nexus.Y));
            Assert.Null(grid.GetObjAt(14, 0));
            Assert.Same(nexus, grid.GetObjAt(19, 3));

            // The same right click on the Sniper starts no hover mode, leaves it at (11, 0) and
            // shows a flying text.
            Click(td, 1, Cell(11, 0));
            Assert.False(td.placingPlaceableObjManager.HoverModeActiv);
            Assert.Equal((11, 0), (sniper.X, sniper.Y));
            Assert.Contains(FlyingTexts(td), t => t.Contains(LanguageManager.To.FlyingText_GebäudeKannNichtVerschobenWerden()));
            NoExceptions();
        }

        [Fact]
        public void ClickedBuildingShowsItsStatsAndEveryUpgradeButtonBuysOnceTenTimesOrAsOftenAsMetalAllows()
        {
            var (td, sniper, _) = NexusAndSniperPlaced("Upgrade");
            var bm = td.buildingManager;
            // 100 metal and 1 gold pay for unlocking and buying a Glue Gun and for buying a Small
            // Bank, placed at (17, 0) and (11, 2) beside the Sniper.
            td.inventar.AddResourceAmount(100, Res.Metal);
            td.inventar.AddResourceAmount(1, Res.Gold);
            var glueSo = (SO.Tower)td.prefabManager.GetPlacedObject("GLUEGUN");
            Assert.True(bm.TryUnlockBuilding(glueSo) && bm.TryBuyBuilding(glueSo));
            Assert.True(bm.TryBuyBuilding((SO.Building)td.prefabManager.GetPlacedObject("SMALL BANK")));
            var glue = bm.BoughtBuildings.OfType<Logic.Towers.GlueGun>().Single();
            var bank = bm.BoughtBuildings.OfType<Bank>().Single();
            Place(td, glue, 17, 0);
            Place(td, bank, 11, 2);

            var info = td.mainUi.BuildingInfo;
            Click(td, 0, Cell(11, 0));
            Assert.True(info.IsPannelOpen);
            Assert.Equal(LanguageManager.To.TowerName("SNIPER"), Text(info, "txt_Name"));
            Assert.Equal(LanguageManager.To.Hp(sniper.MaxHP), Text(info, "txt_hp"));
            Assert.Equal(LanguageManager.To.Damage(10, false), Text(info, "txt_Demage"));

            var s = (Logic.Towers.Sniper)sniper;
            var g = (Logic.Towers.GlueGun)glue;
            // Each row gives the cell to click to select the building, the upgrade button, and
            // readers for the level, for the price at a given level and for the stat the upgrade
            // changes.
            var upgrades = new (Vector3 cell, Action button, Func<int> level, Func<int, double> price, Func<double> stat)[]
            {
                (Cell(11, 0), info.BTN_Upgrade_HP, () => s.Level_HP, l => Balancing.TowerDefece.Building.PriceHP(l, s.Sobj), () => s.MaxHP),
                (Cell(11, 0), info.BTN_Upgrade_RotationsSpeed, () => s.Level_RotationsSpeed, Balancing.TowerDefece.Tower.PriceRotationsSpeed, () => s.GetRotationsSpeed(0)),
                (Cell(11, 0), info.BTN_Upgrade_Demage, () => s.Level_Demage, l => Balancing.TowerDefece.Tower.PriceDemage(l, (SO.ITower_Demage)s.Sobj), () => s.GetDemage()),
                (Cell(11, 0), info.BTN_Upgrade_Range, () => s.Level_Range, Balancing.TowerDefece.Tower.PriceRange, () => s.GetRange()),
                (Cell(11, 0), info.BTN_Upgrade_ReloadSpeed, () => s.Level_ReloadSpeed, Balancing.TowerDefece.Tower.PriceRelaodSpeed, () => s.GetReloadSpeed()),
                (Cell(11, 0), info.BTN_Upgrade_MaxEnergy, () => s.Level_MaxEnergy, Balancing.TowerDefece.Tower.PriceMaxEnergy, () => s.MaxEnergy),
                (Cell(17, 0), info.BTN_Upgrade_Slow, () => g.Level_Slow, Balancing.TowerDefece.Tower.PriceSlow, () => g.GetSlow(0)),
                (Cell(11, 2), info.BTN_Bank_Upgrade_GoldAmount, () => bank.Level_GoldAmount, Balancing.TowerDefece.Bank.UpgradePriceGoldAmount, () => bank.GoldAmount),
            };
            foreach (var u in upgrades)
            {
                // Exactly the price of the current level is added before the press. After it the
                // level must be one higher, the metal back where it was and the stat different.
                Click(td, 0, u.cell);
                int level = u.level();
                double price = u.price(level), metal = Metal(td), stat = u.stat();
                td.inventar.AddResourceAmount(price, Res.Metal);
                u.button();
                Assert.Equal(level + 1, u.level());
                Assert.Equal(metal, Metal(td), 3);
                Assert.NotEqual(stat, u.stat());
            }

            // Ten at once with LeftAlt, as many as the metal pays for with LeftShift, none without the metal.
            Click(td, 0, Cell(11, 0));
            // Row 4 is the reload speed upgrade, reused below for the purchases with modifier
            // keys.
            var reload = upgrades[4];
            // The expected cost sums the prices of levels level through level + expectedCount - 1;
            // level 2 with count 3 sums the prices of levels 2, 3 and 4. The key is held for a
            // frame before and after the press so the game reads it, and the metal must end at
            // before + given - cost.
            void Buy(KeyCode key, int expectedCount, double metalGiven)
            {
                int level = reload.level();
                double cost = Enumerable.Range(level, expectedCount).Sum(reload.price), metal = Metal(td);
                td.inventar.AddResourceAmount(metalGiven, Res.Metal);
                Input.SetKey(key, true);
                Host.Frame();
                reload.button();
                Input.SetKey(key, false);
                Host.Frame();
                Assert.Equal(level + expectedCount, reload.level());
                Assert.Equal(metal + metalGiven - cost, Metal(td), 3);
            }
            // LeftAlt with a billion metal buys exactly ten levels.
            Buy(KeyCode.LeftAlt, 10, 1e9);
            // The metal is emptied first and then refilled with the price of the next three levels
            // plus the fourth's price less 1. LeftShift can therefore buy three levels and falls 1
            // short of a fourth.
            double pays3 = Enumerable.Range(reload.level(), 3).Sum(reload.price);
            Assert.True(td.inventar.TryTake(Metal(td), Res.Metal));
            Buy(KeyCode.LeftShift, 3, pays3 + reload.price(reload.level() + 3) - 1);
            // With no metal, neither LeftShift nor a plain press (KeyCode.None) buys a level.
            Buy(KeyCode.LeftShift, 0, 0);
            Buy(KeyCode.None, 0, 0);
            NoExceptions();
        }

        [Fact]
        public void MetallicPenetrationCostsRisingGoldAndLetsTheTowerKillArmouredEnemies()
        {
            var (td, sniper, nexus) = NexusAndSniperPlaced("Penetration");
            var penetration = td.metallicPenetrationManager;
            var info = td.mainUi.BuildingInfo;
            // With HP upgrades (the Nexus once, the Sniper twice) both outlast the wave.
            foreach (var (building, cell, times) in new[] { ((Building)nexus, Cell(15, 1), 1), (sniper, Cell(11, 0), 2) })
            {
                // Each upgrade adds exactly GetUpgradeMaxHPPrice(0) metal and then presses the HP
                // button while that building is selected.
                Click(td, 0, cell);
                for (int i = 0; i < times; i++)
                {
                    td.inventar.AddResourceAmount(building.GetUpgradeMaxHPPrice(0), Res.Metal);
                    info.BTN_Upgrade_HP();
                }
            }

            // Level 3 wave 1 brings the first armoured Krabbler; hits on it are wasted.
            td.waveManager.Set("<Level>k__BackingField", 3);
            // Full energy lets the Sniper shoot as soon as a target appears.
            sniper.AddEnergy(sniper.MaxEnergy);
            StartWave(td);
            var enemies = td.enemyManager;
            int Target() => (int)sniper.Get("targetEnemyIdx");
            // Runs until the Sniper's private targetEnemyIdx points at a metallic enemy, with a
            // limit of 120.
            RunOnline(() => Target() != -1 && enemies.enemys[Target()].IsMetallic, 120, "the Sniper aiming at the armoured one");
            int armoured = Target();
            long kills = sniper.KillCounter;
            double energy = sniper.CurrentEnergy;
            // Four seconds of shooting must spend energy yet leave the same armoured target alive
            // and the kill count unchanged.
            Host.RunSeconds(4);
            Assert.True(sniper.CurrentEnergy < energy, "the Sniper shoots");
            Assert.Equal(armoured, Target());
            Assert.True(enemies.enemys[armoured].isAlive && enemies.enemys[armoured].IsMetallic);
            Assert.Equal(kills, sniper.KillCounter);

            info.BTN_Buy_Powerup_MetallicPenetration(); // 3 gold, there is none
            Assert.False(sniper.CanShootAgainstMetallicUnits);
            // After the refused buy, 3 gold buys the power-up and empties the gold, and the price
            // for the next one rises to 5.
            td.inventar.AddResourceAmount(3, Res.Gold);
            info.BTN_Buy_Powerup_MetallicPenetration();
            Assert.True(sniper.CanShootAgainstMetallicUnits);
            Assert.Equal(0, Gold(td), 3);
            Assert.Equal(5, penetration.GetPrice());
            td.inventar.AddResourceAmount(10, Res.Gold);
            info.BTN_Buy_Powerup_MetallicPenetration(); // this tower has it already
            Assert.Equal(10, Gold(td), 3);

            // With penetration the same enemy must die within 5, adding exactly one kill.
            RunUntil(() => !enemies.enemys[armoured].isAlive, 5, "the armoured one killed");
            Assert.Equal(kills + 1, sniper.KillCounter);
            NoExceptions();
        }

        [Fact]
        public void DemolishingNeedsAConfirmWithinFiveSecondsBetweenWavesAndRefillsMetal()
        {
            var (td, sniper, _) = NexusAndSniperPlaced("Demolish");
            var bm = td.buildingManager;
            td.inventar.AddResourceAmount(10, Res.Metal);
            Assert.True(bm.TryBuyBuilding((SO.Building)td.prefabManager.GetPlacedObject("SMALL BANK")));
            var bank = bm.BoughtBuildings.OfType<Bank>().Single();
            Place(td, bank, 11, 2);
            var info = td.mainUi.BuildingInfo;
            // Both buttons are private fields of the panel, read by name.
            var destroy = (Button)info.Get("btn_Destroy_Btn");
            var confirm = (Button)info.Get("btn_Destroy_Btn_confirm");

            // While a wave runs, selecting the Sniper leaves both demolish buttons disabled. After
            // giving up, once the wave is Inactive, one more frame enables the destroy button.
            td.mainUi.Clicker.BTN_StartNextWave();
            Click(td, 0, Cell(11, 0));
            Assert.False(destroy.interactable || confirm.interactable);
            td.mainUi.Clicker.BTN_GiveUp();
            RunUntil(() => td.waveManager.status == WaveManager.StatusTyp.Inactive, 5, "the wave given up");
            Host.Frame();
            Assert.True(destroy.interactable);

            // The first press shows the confirm button for 5 seconds: it is gone after 5.1. After
            // a second press it is still shown and usable 4 seconds later.
            info.BTN_DestroyBuilding();
            Assert.True(confirm.gameObject.activeSelf);
            Host.RunSeconds(5.1f);
            Assert.False(confirm.gameObject.activeSelf);
            info.BTN_DestroyBuilding();
            Host.RunSeconds(4);
            Assert.True(confirm.gameObject.activeSelf && confirm.interactable);
            // Confirming closes the panel, removes the Sniper from the bought list, hides it,
            // frees its cell and leaves 5 metal.
            info.BTN_DestroyBuilding_Confirm();
            Host.Frame();
            Assert.False(info.IsPannelOpen);
            Assert.DoesNotContain(sniper, bm.BoughtBuildings);
            Assert.False(sniper.gameObject.activeSelf);
            Assert.Null(td.placableObjectManager.gridControler.CompleteGrid.GetObjAt(11, 0));
            Assert.Equal(5, Metal(td), 3);

            // Pressing confirm right after the first press also demolishes the bank and frees its
            // cell.
            Click(td, 0, Cell(11, 2));
            info.BTN_DestroyBuilding();
            info.BTN_DestroyBuilding_Confirm();
            Assert.DoesNotContain(bank, bm.BoughtBuildings);
            Assert.Null(td.placableObjectManager.gridControler.CompleteGrid.GetObjAt(11, 2));
            NoExceptions();
        }

        [Fact]
        public void BuyingALockedBuildingOrUnlockingTwiceIsACallerErrorAndTakesNothing()
        {
            var td = StartGame("Errors");
            var bm = td.buildingManager;
            var glue = (SO.Building)td.prefabManager.GetPlacedObject("GLUEGUN");
            var bank = (SO.Building)td.prefabManager.GetPlacedObject("SMALL BANK");
            // Assert.Throws<Exception> passes only for an exception of exactly that type, not a
            // subclass. Buying the locked Glue Gun and unlocking the already unlocked Small Bank
            // must both throw.
            Assert.Throws<Exception>(() => bm.TryBuyBuilding(glue));
            Assert.Throws<Exception>(() => bm.TryUnlockBuilding(bank));
            // Nothing is taken: there is still one bought building, 5 metal and 1 gold, as at
            // start.
            Assert.Single(bm.BoughtBuildings);
            Assert.Equal(5, Metal(td), 3);
            Assert.Equal(1, Gold(td), 3);
        }

        /// <summary>
        /// Reads a panel's private TextMeshProUGUI field by name and returns its text.
        /// </summary>
        private static string Text(object panel, string field) => ((TextMeshProUGUI)panel.Get(field)).text;

        /// <summary>
        /// Collects the text of every child under the flying-text pool's parent, reached through
        /// the manager's private pool field.
        /// </summary>
        private static string[] FlyingTexts(TowerDefence td)
        {
            var pool = (Pool)td.mainUi.FlyingTextManager.Get("pool");
            return Enumerable.Range(0, pool.Parent.childCount).Select(i => pool.Parent.GetChild(i).GetComponent<TextMeshProUGUI>().text).ToArray();
        }
    }
}
