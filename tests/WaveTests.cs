/*
 * Plays new games and checks the wave cycle of the tower-defence logic. It covers when a wave may
 * start, which enemies spawn and where, how each tower type shoots, loot and the clicker, winning
 * and losing, crystal tiers with their seasons, and the end of the demo. NewGame, Place and Fight
 * build a scene with a Nexus and a tower, SetLvlAndWave picks the wave, and the tests then step
 * frames until WaveManager reaches the status they wait for. Enemies are read straight from
 * EnemyManager's array, and private fields through Get, so state can be checked between frames.
 */
using System;
using System.Linq;
using Logic;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Waves and combat (issue 7): start, enemies, towers, loot, clicker, win and loss, tiers, seasons, demo end.</summary>
    public class WaveTests : Play
    {
        /// <summary>
        /// Set by NewGame; every helper below reads through it, so NewGame must run first in each
        /// test.
        /// </summary>
        private TowerDefence td;
        private WaveManager Waves => td.waveManager;
        /// <summary>
        /// Null in the break and a new array for each wave, which is why Assert.Same can show that
        /// a second start changed nothing.
        /// </summary>
        private EnemyManager.EnemyStruct[] Enemies => td.enemyManager.enemys;
        private UI.Clicker Clicker => td.mainUi.Clicker;

        /// <summary>A new game with the first tower (a Sniper) bought, the shop closed and plenty of metal and gold.</summary>
        private void NewGame()
        {
            td = StartGame("Waves");
            BuildingSteps.BuyFirstSniper(td);
            // A million of each, so unlocking, buying and upgrading never fail for lack of
            // resources.
            td.inventar.AddResourceAmount(1e6, Inventar.ResourceTyp.Metal);
            td.inventar.AddResourceAmount(1e6, Inventar.ResourceTyp.Gold);
        }

        private Building Buy(string name)
        {
            var bm = td.buildingManager;
            var so = (SO.Building)td.prefabManager.GetPlacedObject(name);
            // Unlocks only when the building is still locked, and asserts that the unlock
            // succeeds.
            if (!bm.IsBuildingUnlocked(so)) Assert.True(bm.TryUnlockBuilding(so));
            Assert.True(bm.TryBuyBuilding(so));
            // The last match is taken, since earlier purchases of the same kind may already be in
            // the list.
            return bm.BoughtBuildings.Last(b => b.Sobj == so);
        }

        /// <summary>Places a bought (or else a newly bought) building with its lower left corner on cell (x, y).</summary>
        private T Place<T>(string name, int x, int y) where T : Building
        {
            // Reuses a bought copy that is not yet placed, such as the first Sniper from NewGame,
            // before buying another.
            var building = td.buildingManager.BoughtBuildings.FirstOrDefault(b => b.Sobj.name == name && !b.IsObjectPlacedDown) ?? Buy(name);
            BuildingSteps.Place(td, building, x, y);
            Assert.True(building.IsObjectPlacedDown, name + " placed");
            return (T)building;
        }

        // The Nexus on cells 10-12 x 0-2, a tower in front of it on cells 13-14 x 2-3: enemies from the north reach the tower.
        private Nexus PlaceNexus() => Place<Nexus>("NEXUS", 10, 0);
        private T PlaceInFront<T>(string name) where T : Building => Place<T>(name, 13, 2);

        /// <summary>
        /// A sound counts as playing while any AudioSource in the scene carries a clip of that
        /// name.
        /// </summary>
        private static bool Playing(string sound) =>
            UnityEngine.Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None).Any(a => a.clip.name == sound);

        private bool Idle => Waves.status == WaveManager.StatusTyp.Inactive;

        /// <summary>Waits until every enemy has spawned, then kills them all through EnemyManager.Demage (twice: the first hit strips armour).</summary>
        private void KillAll()
        {
            // Waits until every enemy is alive, so that each index is hit after it has spawned.
            RunUntil(() => Enemies.All(e => e.isAlive), 3, "all enemies spawned");
            for (int i = 0; i < Enemies.Length; i++)
                for (int hit = 0; hit < 2; hit++)
                    td.enemyManager.Demage(i, double.MaxValue, true);
        }

        private void WinWave(int level, int wave)
        {
            Waves.SetLvlAndWave(level, wave);
            Clicker.BTN_StartNextWave();
            KillAll();
            // Two seconds cover the end-of-wave phase before the break.
            RunUntil(() => Idle, 2, "end of the won wave");
        }

        // ---- 1. Start a wave

        [Fact]
        public void WaveStartsOnlyInTheBreakWithTheNexusPlacedAndNoBuildingHoveringAndGiveUpLosesIt()
        {
            NewGame();
            // Level 2, wave 3; after the give-up below, the wave falls back to 1 of the same
            // level.
            Waves.SetLvlAndWave(2, 3);
            Clicker.BTN_StartNextWave();
            // Both the button and Space are tried, and neither starts a wave without a Nexus.
            Press(KeyCode.Space);
            Assert.True(Idle, "no Nexus placed");

            PlaceNexus();
            // Picks the bought Sniper up for placing, so a building is hovering.
            BuildingSteps.InventarSlot(td, td.buildingManager.BoughtTowers.Single()).BTN_Place();
            Host.Frame();
            Clicker.BTN_StartNextWave();
            Press(KeyCode.Space);
            Assert.True(Idle, "a building hovers");

            // A right-button press and release over two frames ends hover mode.
            Input.SetMouseButton(1, true); Host.Frame();
            Input.SetMouseButton(1, false); Host.Frame();
            Assert.False(td.placingPlaceableObjManager.HoverModeActiv);
            Press(KeyCode.Space);
            Assert.Equal(WaveManager.StatusTyp.Active, Waves.status);
            var wave = Enemies;
            // Level 2, wave 3 spawns 12 enemies.
            Assert.Equal(12, wave.Length);

            Host.Frames(10);
            Clicker.BTN_StartNextWave();
            // A second start during the wave keeps the same enemy array, and the clicker shows
            // give-up in place of start.
            Assert.Same(wave, Enemies);
            Assert.True(((GameObject)Clicker.Get("obj_btn_GiveUp")).activeSelf);
            Assert.False(((GameObject)Clicker.Get("obj_btn_StartNextWave")).activeSelf);

            Clicker.BTN_GiveUp();
            Assert.Equal(WaveManager.StatusTyp.EndOfWave, Waves.status);
            Assert.False(Waves.DidLastRoundWin);
            RunUntil(() => Idle, 1, "the break");
            // Giving up loses the wave: the level stays 2, the wave drops from 3 to 1 and the
            // enemies are cleared.
            Assert.Equal((2, 1), (Waves.Level, Waves.Wave));
            Assert.Null(Enemies);
            NoExceptions();
        }

        [Fact]
        public void AutoStartStartsTheNextWaveOnceEveryTowerIsFull()
        {
            NewGame();
            PlaceNexus();
            var sniper = PlaceInFront<Tower>("SNIPER");
            // The tower starts with no energy, so auto-start must wait for it to fill.
            Assert.Equal(0, sniper.CurrentEnergy);

            ((Toggle)Clicker.Get("toggle_AtuoStart")).isOn = true;
            Clicker.Toggle_AutoStart();
            Assert.True(Waves.AutoStart);
            Assert.True(Idle, "the first tower is still empty");

            // Frames of 0.1 seconds let the long wait for the drones pass in fewer steps.
            Host.FrameStep = 0.1f;
            RunUntil(() => !Idle, 120, "the auto-start after the drones filled the tower");
            Assert.True(sniper.HasFullEnergy);
            NoExceptions();
        }

        // ---- 2. Enemies

        [Fact]
        public void EnemiesComeFromTheWavesTableAndSpawnInTheBandOfTheTier()
        {
            NewGame();
            PlaceNexus();
            // waves3 row 11 (level 3, wave 1): 8 normal and 1 armoured Krabbler, 4 Laeufer.
            Waves.SetLvlAndWave(3, 1);
            Clicker.BTN_StartNextWave();
            // Counts per enemy type index: 9 Krabbler, 4 Laeufer and no Brocken.
            Assert.Equal(new[] { 9, 4, 0 }, td.enemyManager.CurrentEnemysCount);
            // The only armoured enemy has type index 0, a Krabbler.
            Assert.Equal(new[] { 0 }, Enemies.Where(e => e.IsMetallic).Select(e => e.TypIdx));
            // At tier 0, enemies spawn with y between 20 and 30.
            Assert.All(Enemies, e => Assert.InRange(e.position.y, 20, 30));
            Clicker.BTN_GiveUp();
            RunUntil(() => Idle, 1, "the break");

            // Level 6 is crystal tier 1: row 26 (14+4 Krabbler, 10+1 Laeufer, 3 Brocken) in the band y 40-60.
            Waves.SetLvlAndWave(6, 1);
            Clicker.BTN_StartNextWave();
            Assert.Equal(new[] { 18, 11, 3 }, td.enemyManager.CurrentEnemysCount);
            // Five armoured enemies: 4 Krabbler and 1 Laeufer.
            Assert.Equal(5, Enemies.Count(e => e.IsMetallic));
            Assert.All(Enemies, e => Assert.InRange(e.position.y, 40, 60));
            NoExceptions();
        }

        [Fact]
        public void EnemiesWalkToTheNexusAndDestroyItWhichLosesTheWave()
        {
            NewGame();
            var nexus = PlaceNexus();
            var grid = td.placableObjectManager.gridControler;
            // A first round given up at once computes the flow field, so the enemies of the next walk from the start.
            Clicker.BTN_StartNextWave();
            Clicker.BTN_GiveUp();
            // A flowFieldIdx above zero shows that the first field has been computed.
            RunOnline(() => Idle && td.flowFieldManager.flowFieldIdx > 0, 60, "the first flow field");
            // Frames of 0.05 seconds keep the turning of the enemies visible from frame to frame.
            Host.FrameStep = 0.05f;
            BuildingSteps.StartWave(td);
            Host.Frames(5);                                // they turn to where they walk damped, not at once
            // Atan2 of the velocity gives the heading in degrees, and DeltaAngle compares it with
            // the rotation so that the wrap at 360 does not count as a difference.
            Assert.Contains(Enemies, e => e.isAlive && e.velocity != Vector2.zero && Mathf.Abs(Mathf.DeltaAngle(e.rotation, Mathf.Atan2(e.velocity.y, e.velocity.x) * Mathf.Rad2Deg)) > 5);
            RunOnline(() => nexus.HP < nexus.MaxHP, 30, "the first hit on the Nexus");
            Assert.True(Playing("BuildingTakeDemage"));

            // The field count before the Nexus falls, so a field computed afterwards can be
            // detected.
            uint fields = td.flowFieldManager.flowFieldIdx;
            RunOnline(() => !nexus.IsAlive, 120, "the Nexus destroyed");
            // Every enemy ends beside the Nexus cells 10-12 by 0-2: x between 9 and 14 and y below
            // 4.
            Assert.All(Enemies, e => Assert.True(e.position.x > 9 && e.position.x < 14 && e.position.y < 4, $"enemy at {e.position}"));
            // The destroyed Nexus leaves the active grid but is still held in the complete grid.
            Assert.Null(grid.ActivGrid.GetObjAt(11, 1));
            Assert.Same(nexus, grid.CompleteGrid.GetObjAt(11, 1));
            Assert.Equal(WaveManager.StatusTyp.EndOfWave, Waves.status);
            Assert.False(Waves.DidLastRoundWin);
            RunOnline(() => td.flowFieldManager.flowFieldIdx > fields, 60, "the flow field computed again");
            NoExceptions();
        }

        // ---- 3. Towers shoot

        /// <summary>The Nexus, the tower on cell (x, y) (filled with energy if asked), and wave 1 of the level (level 1: 4 Krabbler of 10 HP) until the condition holds.</summary>
        private T Fight<T>(string name, Func<T, bool> until, bool fill = true, int x = 13, int y = 2, int level = 1, Action<T> setup = null) where T : Tower
        {
            NewGame();
            PlaceNexus();
            var tower = Place<T>(name, x, y);
            setup?.Invoke(tower);
            // Adding FreeEnergySpace tops the battery up to MaxEnergy, which the energy assertions
            // subtract from.
            if (fill) tower.AddEnergy(tower.FreeEnergySpace);
            Waves.SetLvlAndWave(level, 1);
            // Where the enemies go depends on the stones: a lost wave is started again (each after its flow field).
            RunOnline(() => { if (Idle) BuildingSteps.StartWave(td); return until(tower); }, 300, name + " in action");
            return tower;
        }

        /// <summary>HP upgrades (the tower twice, the Nexus once) so both outlast a wave.</summary>
        private void Sturdy(Tower tower) => Assert.True(tower.TryUpgradeMaxHP() && tower.TryUpgradeMaxHP() && td.buildingManager.GetNexus.TryUpgradeMaxHP());

        /// <summary>
        /// True once any enemy has lost HP, the first visible sign of a hit.
        /// </summary>
        private bool AnyHit => Enemies.Any(e => e.HP < e.MaxHP);
        private int Count<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsByType<T>(FindObjectsSortMode.None).Length;
        /// <summary>
        /// Enemy positions lie on the ground plane, so the component's x and z form the point they
        /// are measured from.
        /// </summary>
        private static float Dist(EnemyManager.EnemyStruct e, Component c) => (e.position - new Vector2(c.transform.position.x, c.transform.position.z)).magnitude;

        [Fact]
        public void SniperWithoutEnergyWarnsOnceThenTurnsAndShoots()
        {
            var sniper = Fight<Logic.Towers.Sniper>("SNIPER", t => true, fill: false, setup: Sturdy);
            Host.Frame();
            // Exactly one warning triangle appears for the tower without energy.
            Assert.Equal(1, Count<WarningDreieckAnimation>());
            RunUntil(() => Enemies.Any(e => e.isAlive && Dist(e, sniper) < 5), 150, "an enemy in range");
            Host.RunSeconds(5);
            // With no energy, five seconds with an enemy in range hurt no one, and by then the
            // warning is gone.
            Assert.False(AnyHit);
            Assert.Equal(0, Count<WarningDreieckAnimation>());

            sniper.AddEnergy(sniper.FreeEnergySpace);
            RunUntil(() => AnyHit, 5, "the first shot");
            Assert.True(sniper.IsTowerRotationFacingTarget());
            Assert.Single(Enemies, e => e.HP < e.MaxHP);
            // One shot fells a 10 HP Krabbler, so a single damaged enemy means a kill count of
            // one.
            Assert.Equal(1, sniper.KillCounter);
            // A shot costs EnergyConsuptionAmount once; six decimal places absorb double rounding.
            Assert.Equal(sniper.MaxEnergy - sniper.EnergyConsuptionAmount, sniper.CurrentEnergy, 6);
            Assert.Equal(1, Count<Mono.SniperBullitTailAnimationManager>());
            Assert.True(Playing("Weapon_Sniper_Shot"));
            NoExceptions();
        }

        [Fact]
        public void SmelterBurnsItsTargetWithABeamPerSecond()
        {
            var smelter = Fight<Logic.Towers.Smelter>("SMELTER", t => AnyHit);
            // One frame of beam at 5 HP per second: with a deltaTime of 0.02, the target drops
            // from 10 to 9.9, and energy drains per second in the same way.
            Assert.Equal(10 - 5 * Time.deltaTime, Enemies.Single(e => e.HP < e.MaxHP).HP, 4);
            Assert.Equal(smelter.MaxEnergy - smelter.EnergyConsuptionAmount * Time.deltaTime, smelter.CurrentEnergy, 4);
            Assert.True(smelter.IsTowerRotationFacingTarget());
            Assert.True(Playing("Weapon_Smelter_Beam"));
            NoExceptions();
        }

        [Fact]
        public void ShotGunFiresPelletsAtEnemiesWithinItsFixedRange()
        {
            var gun = Fight<Logic.Towers.ShotGunVerti>("SHOTGUN", t => t.CurrentEnergy < t.MaxEnergy);
            Assert.Equal(gun.MaxEnergy - gun.EnergyConsuptionAmount, gun.CurrentEnergy, 6);
            Assert.Contains(Enemies, e => e.isAlive && Dist(e, gun) < 6);
            Assert.True(Playing("Weapon_ShotGunVerti_Shot"));
            RunUntil(() => AnyHit, 10, "a pellet hit");
            // Damage comes only in steps of 3, so every enemy's lost HP is a multiple of 3.
            Assert.All(Enemies, e => Assert.Equal(0, (e.MaxHP - e.HP) % 3));
            // More pellets in the air than one instanced draw takes: all are drawn.
            var barrels = (System.Collections.Generic.List<Transform>)gun.Get("transProjectileSpownPoints");
            for (int i = 0; i < 1100; i++) td.shotGunVertiBullertManager.Spawn(barrels, 0, gun.Sobj, gun);
            // DrawnInstances is a running total, so its growth over one frame counts that frame's
            // instances.
            long drawn = Graphics.DrawnInstances;
            Host.Frame();
            Assert.True(Graphics.DrawnInstances - drawn >= 1100);
            NoExceptions();
        }

        [Fact]
        public void GlueGunSlowsWithoutDamage()
        {
            var glue = Fight<Logic.Towers.GlueGun>("GLUEGUN", t => t.CurrentEnergy < t.MaxEnergy);
            Assert.Equal(glue.MaxEnergy - glue.EnergyConsuptionAmount, glue.CurrentEnergy, 6);
            Assert.True(Playing("Weapon_GlueGun_feuer"));
            RunUntil(() => Enemies.Any(e => e.slowTimer > 0), 10, "an enemy glued");
            // A glued enemy's slowTimer lies between 0.9 and 1 second when seen.
            Assert.All(Enemies.Where(e => e.slowTimer > 0), e => Assert.InRange(e.slowTimer, 0.9f, 1));
            Assert.False(AnyHit);
            NoExceptions();
        }

        [Fact]
        public void FlameThrowerBurnsWhatIsInsideItsFlames()
        {
            var flames = Fight<Logic.Towers.FlammenWerfer>("FLAMETHROWER", t => AnyHit);
            var circles = (System.Collections.Generic.List<(Transform point, float radius)>)flames.Get("transColiderPoints");
            Assert.All(Enemies.Where(e => e.HP < e.MaxHP), e =>
            {
                // Flames take 8 HP per second, here for the single frame that has passed.
                Assert.Equal(10 - 8 * Time.deltaTime, e.HP, 4);
                Assert.Contains(circles, c => Dist(e, c.point) <= c.radius);
            });
            // Energy spent divided by one frame's drain gives the frames burnt, which must be a
            // whole number. For example, a drain of 2 per second at a deltaTime of 0.02 with 0.08
            // spent gives 2 frames.
            double framesBurnt = (flames.MaxEnergy - flames.CurrentEnergy) / (flames.EnergyConsuptionAmount * Time.deltaTime);
            Assert.True(framesBurnt >= 1);
            Assert.Equal(Math.Round(framesBurnt), framesBurnt, 3);
            Assert.True(Playing("Weapon_Flammenwerfer_Feuer"));
            // The battery runs dry and is filled again with the target still in range: the flame comes back.
            var fire = ((System.Collections.Generic.List<ParticleSystem>)flames.GetComponent<Logic.Towers.FlammenwerferAnimation>().Get("particleSystems")).Single();
            Assert.True(fire.emission.enabled);
            // Empties the battery by writing the auto-property's backing field directly.
            flames.Set("<CurrentEnergy>k__BackingField", 0.0);
            Host.Frame();
            Assert.False(fire.emission.enabled);
            flames.AddEnergy(flames.FreeEnergySpace);
            Host.Frame();
            Assert.True(fire.emission.enabled);
            NoExceptions();
        }

        [Fact]
        public void CrackleBomberFiresAFullSalvoOfBombs()
        {
            // Beside the Nexus, both sturdy enough to last until the slow barrel has pitched onto a target.
            var bomber = Fight<Logic.Towers.CrackleBomber>("CRACKLEBOMBER", t => t.CurrentEnergy < t.MaxEnergy, x: 14, y: 0, setup: Sturdy);
            // Waits while isShooting is set; three fire sounds then show a full salvo.
            RunUntil(() => !(bool)bomber.Get("isShooting"), 1, "the salvo");
            Assert.Equal(3, UnityEngine.Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None).Count(a => a.clip.name == "Weapon_ChracleBomber_Feuer"));
            Assert.Equal(bomber.MaxEnergy - bomber.EnergyConsuptionAmount, bomber.CurrentEnergy, 6);
            RunUntil(() => AnyHit, 3, "the bombs land");
            Assert.True(Playing("Weapon_ChracleBomber_Explos"));
            NoExceptions();
        }

        [Fact]
        public void ShockwaveWaitsForAnEnemyCloseByThenHitsAllAround()
        {
            // Fight stops when energy drops or an enemy comes within 3.5; the full battery
            // asserted next shows that it stopped on the enemy, before the hammer fell.
            var hammer = Fight<Logic.Towers.ShockwaveTower>("SHOCKWAVE", t => t.CurrentEnergy < t.MaxEnergy || Enemies.Any(e => e.isAlive && Dist(e, t) < 3.5f));
            Assert.Equal(hammer.MaxEnergy, hammer.CurrentEnergy);
            RunUntil(() => hammer.CurrentEnergy < hammer.MaxEnergy, 1, "the hammer falls");
            Assert.Equal(hammer.MaxEnergy - hammer.EnergyConsuptionAmount, hammer.CurrentEnergy, 6);
            // Every enemy within 4 of the tower is damaged, and none beyond that distance.
            Assert.All(Enemies, e => Assert.Equal(Dist(e, hammer) <= 4, e.HP < e.MaxHP));
            Assert.True(hammer.KillCounter > 0);
            NoExceptions();
        }

        [Fact]
        public void ArmouredEnemiesTakeNoDamageUntilTheTowerHasMetallicPenetration()
        {
            // Level 3 wave 1 holds one armoured Krabbler.
            int armoured = -1, shotsAtArmour = 0;
            double energy = 0;
            var sniper = Fight<Logic.Towers.Sniper>("SNIPER", t =>
            {
                // Finds the armoured enemy once the array exists.
                if (armoured < 0) armoured = Array.FindIndex(Enemies, e => e.IsMetallic);
                // A fall in energy while the target is the armoured index counts as a shot at it;
                // after two such shots the enemy must still have full HP.
                if (t.CurrentEnergy < energy && (int)t.Get("targetEnemyIdx") == armoured) shotsAtArmour++;
                energy = t.CurrentEnergy;
                return shotsAtArmour == 2;
            }, level: 3, setup: Sturdy);
            Assert.True(Enemies[armoured].IsMetallic);
            Assert.Equal(Enemies[armoured].MaxHP, Enemies[armoured].HP);

            sniper.GiveTowerTheAbilityToShootAgainstMetallicUnits();
            // A second grant of penetration throws.
            Assert.Throws<Exception>(() => sniper.GiveTowerTheAbilityToShootAgainstMetallicUnits());
            Assert.True(sniper.CanShootAgainstMetallicUnits);
            // With penetration, the armour is stripped first without any loss of HP, and the kill
            // follows.
            RunUntil(() => !Enemies[armoured].IsMetallic, 5, "the armour stripped");
            Assert.Equal(Enemies[armoured].MaxHP, Enemies[armoured].HP);
            RunUntil(() => !Enemies[armoured].isAlive, 5, "the kill");
            NoExceptions();
        }

        // ---- 4. Loot and the clicker

        [Fact]
        public void KilledEnemiesDropScrapAndAWonWavePaysGoldFromBanksAndTheNexus()
        {
            NewGame();
            PlaceNexus();
            Place<Bank>("SMALL BANK", 16, 0);
            double gold = td.inventar.GetResourceAmount(Inventar.ResourceTyp.Gold);
            var prefabs = td.mainUi.prefabManager;
            // Counts the flying loot icons that use a given texture.
            int Icons(Texture t) => UnityEngine.Object.FindObjectsByType<RawImage>(FindObjectsSortMode.None).Count(r => r.texture == t);
            Clicker.BTN_StartNextWave();
            KillAll();
            // Four kills leave four scrap icons, which use the mana texture.
            Assert.Equal(4, Icons(prefabs.texture_icon_mana));
            RunUntil(() => Idle, 1, "the break");
            // The won wave adds two gold icons, one from the bank and one from the Nexus.
            Assert.Equal(2, Icons(prefabs.texture_icon_gold));
            Assert.Equal(0, td.inventar.GetResourceAmount(Inventar.ResourceTyp.ScrapMetal));
            // Nothing is credited while the icons fly: scrap stays at 0 and gold is unchanged.
            Assert.Equal(gold, td.inventar.GetResourceAmount(Inventar.ResourceTyp.Gold));

            RunUntil(() => Playing("CollectScrapMetall") && Playing("ColectGold"), 3, "the first scrap and gold at the HUD");
            RunUntil(() => Icons(prefabs.texture_icon_mana) + Icons(prefabs.texture_icon_gold) == 0, 3, "all at the HUD");
            // Four kills at 5 scrap each give 20, and gold rises by 1 from the bank and 1 from the
            // Nexus.
            Assert.Equal(4 * 5, td.inventar.GetResourceAmount(Inventar.ResourceTyp.ScrapMetal));
            Assert.Equal(gold + 1 + 1, td.inventar.GetResourceAmount(Inventar.ResourceTyp.Gold));
            NoExceptions();
        }

        [Fact]
        public void ClickerTurnsUpToTenScrapIntoOneMetalAndNeedsScrap()
        {
            NewGame();
            var btn = (Button)Clicker.Get("btn_Clicker");
            double metal = td.inventar.GetResourceAmount(Inventar.ResourceTyp.Metal);
            // Without scrap the button is disabled, and a click anyway adds no metal.
            Assert.False(btn.interactable);
            Clicker.BTN_Clicker();
            Assert.Equal(metal, td.inventar.GetResourceAmount(Inventar.ResourceTyp.Metal));

            td.inventar.AddResourceAmount(25, Inventar.ResourceTyp.ScrapMetal);
            Host.Frame();
            Assert.True(btn.interactable);
            Clicker.BTN_Clicker();
            Clicker.BTN_Clicker();
            Assert.Equal(metal + 2, td.inventar.GetResourceAmount(Inventar.ResourceTyp.Metal));
            // Two clicks turn 20 of the 25 scrap into 2 metal; with 5 left the button turns off on
            // the next frame.
            Assert.Equal(5, td.inventar.GetResourceAmount(Inventar.ResourceTyp.ScrapMetal));
            Host.Frame();
            Assert.False(btn.interactable);
            Assert.Equal(metal + 2, td.inventar.GetResourceAmount(Inventar.ResourceTyp.Metal));
            NoExceptions();
        }

        // ---- 5. Win and loss

        [Fact]
        public void LastKillWinsALossResetsTheWaveAndBuildingsAreRestored()
        {
            NewGame();
            PlaceNexus();
            var sniper = PlaceInFront<Tower>("SNIPER");
            Sturdy(sniper);
            sniper.AddEnergy(sniper.FreeEnergySpace);
            var flash = (Image)td.mainUi.WinOrLoseAnimation.Get("img");
            Clicker.BTN_StartNextWave();
            // Up to 150 seconds for the sniper to kill the four enemies of level 1, wave 1.
            RunUntil(() => Waves.status != WaveManager.StatusTyp.Active, 150, "the sniper kills the wave");
            Assert.Equal(4, sniper.KillCounter);
            Assert.True(Waves.DidLastRoundWin);
            Assert.True(Playing("WinWave"));
            Assert.True(flash.gameObject.activeSelf);
            // The flash uses the win colour, compared by its red channel.
            Assert.Equal(((Color)td.mainUi.WinOrLoseAnimation.Get("col_Win")).r, flash.color.r);
            Clicker.BTN_GiveUp();
            Assert.True(Waves.DidLastRoundWin, "a give-up after the last kill changes nothing");
            RunUntil(() => Idle, 1, "the break");
            // A won wave moves on to level 1, wave 2.
            Assert.Equal((1, 2), (Waves.Level, Waves.Wave));

            Clicker.BTN_StartNextWave();
            Host.Frames(5);
            sniper.TakeDemage(sniper.MaxHP);
            Assert.False(sniper.IsAlive);
            // The destroyed sniper leaves the active grid.
            Assert.Null(td.placableObjectManager.gridControler.ActivGrid.GetObjAt(sniper.X, sniper.Y));
            Clicker.BTN_GiveUp();
            Assert.True(Playing("LoseWave"));
            Assert.Equal(((Color)td.mainUi.WinOrLoseAnimation.Get("col_Lose")).r, flash.color.r);
            RunUntil(() => Idle, 1, "the break");
            // A loss sets the wave back to 1, and the sniper returns alive, at full HP and in the
            // active grid.
            Assert.Equal((1, 1), (Waves.Level, Waves.Wave));
            Assert.True(sniper.IsAlive);
            Assert.Equal(sniper.MaxHP, sniper.HP);
            Assert.Same(sniper, td.placableObjectManager.gridControler.ActivGrid.GetObjAt(sniper.X, sniper.Y));
            Host.RunSeconds(2);
            Assert.False(flash.gameObject.activeSelf);
            var info = (RectTransform)td.mainUi.YouLouseInfo.Get("rectTransform_mainPannel");
            // Two seconds later the flash is hidden and the lose info panel stands at y -254.6.
            Assert.Equal(-254.6f, info.anchoredPosition.y, 2);

            // Winning wave 5 completes the level: the big-crystal sound plays and play moves to
            // level 2, wave 1.
            WinWave(1, 5);
            Assert.True(Playing("GetBigCristall"));
            Assert.Equal((2, 1), (Waves.Level, Waves.Wave));
            NoExceptions();
        }

        // ---- 6. Crystal tiers and seasons

        [Fact]
        public void EveryFifthLevelRaisesTheCrystalTierAndTheSeason()
        {
            NewGame();
            PlaceNexus();
            var ui = td.mainUi.BigCristall;
            var season = td.prefabManager.sesongManagerObjs;
            var panel = (GameObject)ui.Get("objMainPannel");
            // Winning level 5, wave 5 moves on to level 6, the first crystal tier.
            WinWave(5, 5);
            Assert.Equal((6, 1), (Waves.Level, Waves.Wave));
            Assert.True(panel.activeSelf);
            Assert.Same(td.mainUi.prefabManager.CristallsSprites[0], ((Image)ui.Get("imgKristall")).sprite);
            Assert.Equal(Sprache.LanguageManager.To.Upgrade_MehrTowerDamage(3), ((TMPro.TMP_Text)ui.Get("txt_Head")).text);
            Host.Frame();
            // Tier 1 triples tower damage and leaves the scrap and solar multipliers at 1.
            Assert.Equal((3.0, 1, 1.0), (td.upgradeManager.TowerDemageMultiplier, td.upgradeManager.EnemyScrapMetallDropMultiplayer, td.upgradeManager.SolarProductionMultiplier));
            // The spawn band now starts at y 40.
            Assert.Equal(40, td.bigCristallManager.GetEnemySpawnRect().Bottom);
            // After 3.1 seconds the season change is done, and the sunlight's colour and rotation
            // match the second animation point.
            Host.RunSeconds(3.1f);
            Assert.Equal(season.color_2, season.SunLight.color);
            Assert.True(season.tranAnimationPoint2.rotation == season.SunLight.transform.rotation);
            // Reads currentWave from every level slot of every big slot on the timeline.
            var slots = ((UI.Clicker_TimeLine_SlotBig[])td.mainUi.Clicker_TimeLine.Get("bigSlots"))
                .Select(big => ((Clicker_TimeLine_SlotLvl[])big.Get("lvlSlots")).Select(l => (int)l.Get("currentWave")).ToArray()).ToArray();
            Assert.Equal(new[] { -2, -2, -2, -2, -2 }, slots[0]);
            // Level 6 is the first slot of the second big slot, and it shows wave 1.
            Assert.Equal(new[] { 1, -1, -1, -1, -1 }, slots[1]);
            Assert.Equal(new[] { -1, -1, -1, -1, -1 }, slots[2]);
            ui.BTN_OK();
            Assert.False(panel.activeSelf);

            // Tier 3 is night: the night lights come on and the sun goes out.
            WinWave(15, 5);
            Assert.Same(td.mainUi.prefabManager.CristallsSprites[2], ((Image)ui.Get("imgKristall")).sprite);
            Host.RunSeconds(3.1f);
            // By tier 3, scrap drops are multiplied by 5 and solar production by 15, while tower
            // damage stays at 3.
            Assert.Equal((3.0, 5, 15.0), (td.upgradeManager.TowerDemageMultiplier, td.upgradeManager.EnemyScrapMetallDropMultiplayer, td.upgradeManager.SolarProductionMultiplier));
            Assert.True(season.NightLights[0].gameObject.activeSelf);
            Assert.False(season.SunLight.gameObject.activeSelf);
            NoExceptions();
        }

        // ---- 7. Demo end

        [Fact]
        public void WinningWaveFiveOfLevelFourEndsTheDemo()
        {
            NewGame();
            PlaceNexus();
            var panel = (GameObject)td.mainUi.DemoEndsHere.Get("objMainPannel");
            // Winning the last wave of level 3 does not end the demo.
            WinWave(3, 5);
            Assert.False(panel.activeSelf);

            Waves.SetLvlAndWave(4, 5);
            Clicker.BTN_StartNextWave();
            // Level 4, wave 5 holds 150 unarmoured Krabbler.
            Assert.Equal(150, Enemies.Count(e => e.TypIdx == 0 && !e.IsMetallic));
            KillAll();
            Assert.True(panel.activeSelf);
            td.mainUi.DemoEndsHere.BTN_OK();
            Host.Frame();
            // OK leads back to the title screen by way of the Loading scene.
            Assert.Equal("Loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "TitleScreen", 5, "the title screen");
            NoExceptions();
        }
    }
}
