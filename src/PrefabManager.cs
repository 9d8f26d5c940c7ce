/*
 * Holds inspector references to the camera, pools, prefabs, parent transforms, shaders and
 * scriptable object definitions that other code reads. On Awake it does three things. It indexes
 * the placable object definitions by asset name and writes each enemy definition's array index
 * into its TypIdx. It also assigns bank levels ranked by metal-gold factor. Lookups by name, by
 * enemy type index and by bank level all depend on Awake having run.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Unity.Mathematics;
using UnityEngine.Rendering.PostProcessing;
using System.Runtime.CompilerServices;
using Unity.VisualScripting;



public class PrefabManager : MonoBehaviour
{
    [Header("Main")]
    public Camera Cam;

    [Header("Tower Defence")]
    public RawImage RawImage_LiveBar;
    public ComputeShader ComputeShader_LiveBar;
    public Pool PoolSniperBulletTail;
    public SO.PlacableObject[] PlacedObjects;
    /// <summary>
    /// Filled only in Awake and keyed by asset name, so every entry in PlacedObjects needs a
    /// distinct name.
    /// </summary>
    Dictionary<string, SO.PlacableObject> _Dictionary_PlacedObjects = new Dictionary<string, SO.PlacableObject>();
    public Dictionary<string, SO.PlacableObject> Dictionary_PlacedObjects => _Dictionary_PlacedObjects;

    [Header("Achtung: Reihenfolge relevant")]
    public SO.Enemy[] Enemys;
    [Header("Achtung: Reihenfolge relevant")]
    [SerializeField] SO.Farm[] Farms;
    public PostProcessVolume postProcessVolume;

    public ComputeShader ComputeShader_EnemyMovement;

    public Pool Pool_OrbitalClick_Rakete;

    public Transform transParentPlacableObj;
    public Transform transParentFOW;
    public Transform transParentFarm;
    public GameObject obj_arrow_startWave;
    public GameObject instObj_TowerBackground_Occupied;
    public GameObject instObj_TowerBackground_Corner;
    public GameObject instObj_Farm_Selected;
    public GameObject instObj_Farm_Untergrund1;
    public GameObject instObj_Farm_Untergrund2;
    public GameObject instObj_FogOfWarChunk;
    public GameObject instObj_BankMetallWarning;
    public GameObject instObj_TowerNoEnergyWarning;
    public GameObject obj_EnemySpawnZone;
    public GameObject obj_TowerRangeVisualisationCircle;
    public GameObject InstObj_Bullet_ShotGunVerti;
    public Pool Pool_SmokeTail;
    public Pool Pool_Bullet_GlueGun;
    public GameObject InstObj_Bullet_ChrackleBomber;
    public Transform trans_animationPos_droneSpawn;
    public GameObject instObj_Drone;
    public Transform transParent_Clickberech_Akku;
    public Transform transParent_Clickberech_DroneHanger;
    public Transform transParent_Clickberech_Solar;
    public Transform trans_FirstSolarCellPos;
    public GameObject instObj_solarCell;
    public List<Transform> trans_NoEnergyWarningSpawnPoints;
    public Transform transParent_NoGrassSpawnZones;
    public TowerInfoIcon tower_info_icon;

    [Header("Terrain")]
    public GameObject[] instObj_terrain_grassColored;
    public GameObject[] instObj_terrain_flowers;
    public GameObject instObj_terrain_grassField;

    //Terrain_Variant_Sesong
    public SesongManagerObjs sesongManagerObjs;
    [Serializable]
    public class SesongManagerObjs
    {
        public Color color_1;
        public Color color_2;
        public Color color_3;
        public Transform tranAnimationPoint1;
        public Transform tranAnimationPoint2;
        public Transform tranAnimationPoint3;
        public Transform tranAnimationPoint4;

        public Light SunLight;
        public Light[] NightLights;
    }

    void Awake()
    {
        // A duplicate name throws in this first step, and then the enemy indices and bank levels
        // are not assigned.
        InitializeDictionaries();
        Init_EnemyTypIdx();
        InitSobjBank();
    }

    private void InitSobjBank()
    {
        // 1. Alle Sobjs in eine Liste kopieren
        var banks = new List<SO.Bank>();
        foreach (var placedObject in PlacedObjects)
        {
            if (placedObject is SO.Bank bank)
                banks.Add(bank);
        }

        // 2. Listen nach SO.Bank.MetalGoldFactor sortieren
        banks.Sort((x, y) => y.MetalGoldFactor.CompareTo(x.MetalGoldFactor));

        // 3. Level zuschreiben
        for (int i = 0; i < banks.Count; i++)
        {
            banks[i].Level = i + 1; // Level fängt bei 1 an
        }
    }

    void InitializeDictionaries()
    {

        foreach (var item in PlacedObjects)
        {
            if (Dictionary_PlacedObjects.ContainsKey(item.name))
                throw new Exception("Duplikatname gefunden: " + item.name);
            Dictionary_PlacedObjects.Add(item.name, item);
        }
    }

    void Init_EnemyTypIdx()
    {
        for (int i = 0; i < Enemys.Length; i++)
            // der Enemy kennt dann seine typIdx, wenn eine Enemy instance erstellt wird
            Enemys[i].TypIdx = i;
    }


    public SO.PlacableObject GetPlacedObject(string name)
    {

        // An unknown name throws instead of returning null.
        if (Dictionary_PlacedObjects.TryGetValue(name, out var value))
            return value;

        throw new Exception("sobj not found: " + name);
    }

    /// <summary>
    /// The index is not checked here; an out-of-range value throws IndexOutOfRangeException from
    /// the array.
    /// </summary>
    public SO.Enemy GetEnemy(int typIdx) => Enemys[typIdx];

    public SO.Farm GetFarm(int idx) => Farms[idx];
    public int GetFarmCount() => Farms.Length;
}
