/*
 * Defines the serializable records behind every save: an abstract base holding a save time and
 * file name, plus nested subclasses for language, settings, highscore verification and the game
 * state itself. The game record carries resources, progress counters, unlocked and placed objects,
 * quests, and nested records for energy, tutorial, farms and metallic penetration. Placed objects
 * form a class tree that mirrors the live Logic types. Each record is either copied from a live
 * Logic object through its public constructor, or created from an SO definition through a static
 * Generate method that keeps only the name. Field initializers give the values a freshly created
 * record starts with.
 */
using System;
using System.Collections.Generic;
using Logic;
using Mono;
using SO;
using UnityEngine;
using static SettingsManager;

[Serializable]
public abstract class SaveData
{
    /// <summary>
    /// Shared by every save kind, so each file records a time and its own name whatever its
    /// content.
    /// </summary>
    public double saveTime;
    public string saveFileName;

    [Serializable]
    public class LanguageSettings : SaveData
    {
        /// <summary>
        /// Nullable, so a stored language can be absent instead of being forced to the enum's first
        /// value.
        /// </summary>
        public Sprache.LanguageManager.Language? Language;
    }

    [Serializable]
    public class Settings : SaveData
    {
        /// <summary>
        /// A fresh Settings record turns ambient occlusion and bloom on, uses High shadows, shows
        /// the tutorial and mutes nothing.
        /// </summary>
        public bool ambientOcclusion = true;
        public bool bloom = true;
        public ShadowLevel shadowLevel = ShadowLevel.High;
        public bool showTutorial = true;
        /// <summary>
        /// Categories listed here are muted; an empty list means every category plays.
        /// </summary>
        public List<SoundManager.SoundCategory> mutedSoundCetegories = new List<SoundManager.SoundCategory>();
    }

    [Serializable]
    public class HighscoreVerificationData : SaveData
    {
        public string pcGUID_aesVerschlüsselt;
    }

    [Serializable]
    public class Game : SaveData
    {
        //Ressourcen
        public double Metal = 5.0001;
        /// <summary>
        /// Gold, like Metal above, starts a new game at its initializer value, while ScrapMetal
        /// starts at zero.
        /// </summary>
        public double Gold = 1.0001;
        public double ScrapMetal;

        /// <summary>
        /// Wave and Level count from 1, not 0.
        /// </summary>
        public int Wave = 1;
        public int Level = 1;
        /// <summary>
        /// Declared with the abstract base type, so its entries can only be instances of the
        /// concrete subclasses below, or null.
        /// </summary>
        public List<PlacabledObject> placedObjs = new List<PlacabledObject>();
        /// <summary>
        /// Starts as an empty array, not null, as Quests does, so a new record can be iterated
        /// without a null check.
        /// </summary>
        public string[] UnlockedBuildings = new string[0];
        public int MapExtensionLvl;
        /// <summary>
        /// Chunk coordinates already revealed; because this is a set, each chunk is stored at most
        /// once.
        /// </summary>
        public HashSet<Vector2Int> fogOfWarUnlockedChunks = new HashSet<Vector2Int>();
        public bool StopNextWave;
        public bool AutoStart;
        public string runGUID;
        public long scoreInMs;
        public bool isTimerFinalStoped;

        public QuestManager.QuestStausTyp[] Quests = new QuestManager.QuestStausTyp[0];

        /// <summary>
        /// These four nested records are created eagerly, so a new Game never has any of them null.
        /// </summary>
        public EnergyProduction energyProduction = new EnergyProduction();
        public Tutorial tutorial = new Tutorial();
        public MatallicPenetrationManager matallicPenetrationManager = new MatallicPenetrationManager();
        public List<FarmGroup> FarmGroups = new List<FarmGroup>();

        [Serializable]
        public class Tutorial
        {
            public TutorialManager.Status status;
            public int wieOftWurdeDerButton_convertMetall_angecklickt;
        }

        [Serializable]
        public class FarmGroup
        {
            public long FarmCount;
            public float PercentageWorkload;
            public double CurrentProductionTimer;
            public double CurrentProductionAmmount;
            public bool AreFarmsActive;
            public double TotalProducedAmount;
        }

        [Serializable]
        public abstract class PlacabledObject
        {
            public string Name;
            public int X;
            public int Y;
            public bool IsRotated;
            public bool IsObjectPlacedDown;

            public PlacabledObject(Logic.PlacabledObject data)
            {
                // The name comes from the definition object behind the live object, so both
                // constructor paths store the same kind of name.
                Name = data.Sobj.name;
                X = data.X;
                Y = data.Y;
                IsRotated = data.IsRotated;
                IsObjectPlacedDown = data.IsObjectPlacedDown;
            }

            /// <summary>
            /// Only Name is set; X, Y, IsRotated and IsObjectPlacedDown keep their defaults of 0
            /// and false.
            /// </summary>
            protected PlacabledObject(PlacableObject sobj)
            {
                Name = sobj.name;
            }

            [Serializable]
            public class Stone : PlacabledObject
            {
                public Stone(Logic.Stone data) : base(data)
                {
                }

                /// <summary>
                /// Private, so outside code must go through GenerateStone to build a record from a
                /// definition.
                /// </summary>
                private Stone(SO.Stone sobj) : base(sobj)
                {
                }

                public static PlacabledObject.Stone GenerateStone(SO.Stone sobj)
                {
                    return new PlacabledObject.Stone(sobj);
                }
            }

            [Serializable]
            public abstract class Building : PlacabledObject
            {
                /// <summary>
                /// Stays 1 when the record is built from an SO definition; the Logic path copies
                /// the live level.
                /// </summary>
                public int Level_HP = 1;

                public Building(Logic.Building data) : base(data)
                {
                    Level_HP = data.Level_HP;
                }

                protected Building(SO.Building sobj) : base(sobj)
                {
                }

                /// <summary>
                /// Has only the Logic constructor, so a Bank record can only be copied from a live
                /// bank.
                /// </summary>
                [Serializable]
                public class Bank : Building
                {
                    public int Level_GoldAmount = 1;

                    public Bank(Logic.Bank data) : base(data)
                    {
                        Level_GoldAmount = data.Level_GoldAmount;
                    }
                }

                [Serializable]
                public class Nexus : Building
                {
                    public Nexus(Logic.Nexus data) : base(data)
                    {
                    }

                    /// <summary>
                    /// Private, so an SO-based Nexus record is only obtainable through
                    /// GenerateNexus.
                    /// </summary>
                    private Nexus(SO.Nexus sobj) : base(sobj)
                    {
                    }

                    public static Building.Nexus GenerateNexus(SO.Nexus sobj)
                    {
                        return new Building.Nexus(sobj);
                    }
                }

                [Serializable]
                public abstract class Tower : Building
                {
                    public long KillCounter;
                    public int Level_MaxEnergy = 1;
                    public double CurrentEnergy;
                    public bool CanShootAgainstMetallicUnits;

                    /// <summary>
                    /// Copies the kill count and current energy along with the levels, so the
                    /// record holds the tower's running state and not only its upgrades.
                    /// </summary>
                    public Tower(Logic.Tower data) : base(data)
                    {
                        KillCounter = data.KillCounter;
                        CurrentEnergy = data.CurrentEnergy;
                        Level_MaxEnergy = data.Level_MaxEnergy;
                        CanShootAgainstMetallicUnits = data.CanShootAgainstMetallicUnits;
                    }

                    [Serializable]
                    public class ShockwaveTower : Tower
                    {
                        public int Level_Demage = 1;
                        public int Level_ReloadSpeed = 1;

                        public ShockwaveTower(Logic.Towers.ShockwaveTower data) : base(data)
                        {
                            Level_Demage = data.Level_Demage;
                            Level_ReloadSpeed = data.Level_ReloadSpeed;
                        }
                    }

                    [Serializable]
                    public abstract class RotatingTower : Tower
                    {
                        public int Level_RotationsSpeed = 1;

                        public RotatingTower(Logic.RotatingTower data) : base(data)
                        {
                            Level_RotationsSpeed = data.Level_RotationsSpeed;
                        }

                        [Serializable]
                        public class Smelter : RotatingTower
                        {
                            public int Level_Range = 1;
                            public int Level_Demage = 1;
                            public int Level_ReloadSpeed = 1;

                            public Smelter(Logic.Towers.Smelter data) : base(data)
                            {
                                Level_Range = data.Level_Range;
                                Level_Demage = data.Level_Demage;
                                Level_ReloadSpeed = data.Level_ReloadSpeed;
                            }
                        }

                        [Serializable]
                        public class Sniper : RotatingTower
                        {
                            public int Level_Range = 1;
                            public int Level_Demage = 1;
                            public int Level_ReloadSpeed = 1;

                            public Sniper(Logic.Towers.Sniper data) : base(data)
                            {
                                Level_Range = data.Level_Range;
                                Level_Demage = data.Level_Demage;
                                Level_ReloadSpeed = data.Level_ReloadSpeed;
                            }
                        }

                        [Serializable]
                        public class GlueGun : RotatingTower
                        {
                            public int Level_Range = 1;
                            public int Level_Slow = 1;
                            public int Level_ReloadSpeed = 1;

                            public GlueGun(Logic.Towers.GlueGun data) : base(data)
                            {
                                Level_Range = data.Level_Range;
                                Level_Slow = data.Level_Slow;
                                Level_ReloadSpeed = data.Level_ReloadSpeed;
                            }
                        }

                        [Serializable]
                        public class ShotGunVerti : RotatingTower
                        {
                            public int Level_Demage = 1;
                            public int Level_ReloadSpeed = 1;

                            public ShotGunVerti(Logic.Towers.ShotGunVerti data) : base(data)
                            {
                                Level_Demage = data.Level_Demage;
                                Level_ReloadSpeed = data.Level_ReloadSpeed;
                            }
                        }

                        [Serializable]
                        public class FlammenWerfer : RotatingTower
                        {
                            public int Level_Demage = 1;

                            public FlammenWerfer(Logic.Towers.FlammenWerfer data) : base(data)
                            {
                                Level_Demage = data.Level_Demage;
                            }
                        }

                        [Serializable]
                        public class CrackleBomber : RotatingTower
                        {
                            public int Level_Range = 1;
                            public int Level_Demage = 1;
                            public int Level_ReloadSpeed = 1;

                            public CrackleBomber(Logic.Towers.CrackleBomber data) : base(data)
                            {
                                Level_Range = data.Level_Range;
                                Level_Demage = data.Level_Demage;
                                Level_ReloadSpeed = data.Level_ReloadSpeed;
                            }
                        }
                    }
                }
            }
        }

        [Serializable]
        public class EnergyProduction
        {
            public double currentEnergy = 1130;
            public int totalDroneCount = 1;

            public int lvl_DroneEnergyCapasity = 1;
            public int lvl_MaxEnergyAmount = 1;
            public int lvl_DroneSpeed = 1;
            public Solar solar = new Solar();

            [Serializable]
            public class Solar
            {
                public double SolarCount = 1;
                public double SolarCreateNewCount;
                public double BuilderCount;
                public int BoughtBuilderLvl;
                public float ProCreateNewSolar;
                public bool IsCreatingNewSolar;
            }
        }

        [Serializable]
        public class MatallicPenetrationManager
        {
            public int TotalCount;
        }
    }
}
