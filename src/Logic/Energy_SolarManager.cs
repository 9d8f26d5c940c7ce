/*
 * Tracks the solar field as a fractional cell count. Its energy rate, scaled by the upgrade
 * manager's solar multiplier, is pulled by EnergyManager each frame through GetEnergyThisFrame.
 * Bought builders add cells automatically in batches; each batch takes BUILD_TIME seconds and adds
 * as many cells as there were builders when it started. UpdateRendering lays out one cached matrix
 * per cell in square chunks and draws them instanced.
 */
using System;
using System.Collections.Generic;
using Logic;
using UI;
using UnityEngine;
using static SaveData.Game;
using static Logic.Balancing.CC.EnergyProduction.Solar;

namespace Logic
{
public class Energy_SolarManager : ISaveable_Game
{
    /// <summary>
    /// At most 6400 cells get a matrix; cells beyond that still produce energy but are not drawn.
    /// </summary>
    const int MAX_RENDER_SOLAR_COUNT = 8 * 8 * 100;
    /// <summary>
    /// Spacing between neighboring cells and the extra gap between chunks, in world units.
    /// </summary>
    float OFFSET_X = 6f;
    float OFFSET_Y = 4f;
    float OFFSET_CHUNK_X = 15f;
    float OFFSET_CHUNK_Y = 15f;

    /// <summary>
    /// Cells are grouped into 10 by 10 chunks of 100 cells.
    /// </summary>
    const int CHUNK_SIDE_LENGTH = 10;
    const int CELLS_PER_CHUNK = CHUNK_SIDE_LENGTH * CHUNK_SIDE_LENGTH;

    public const float BUILD_TIME = 10f;
    bool isCreatingNewSolar = false;
    Vector2 mainSolarRenderOffset;


    public double EnergyPerSecond { get; private set; }
    public double SolarCount { get; private set; }
    public double BuilderCount { get; private set; }
    public int boughtBuilderLvl { get; private set; }
    public double SolarCreateNewCount { get; private set; }
    public float ProCreateNewSolar { get; private set; }




    private readonly Inventar inventar;
    private readonly UpgradeManager upgradeManager;
    private readonly QuestManager questManager;

    List<Matrix4x4> allModelMats = new List<Matrix4x4>();
    Mesh meshSolarCell;
    Material materialSolarCell;
    public Energy_SolarManager(Inventar inventar, PrefabManager prefabManager, UpgradeManager upgradeManager, QuestManager questManager)
    {

        this.inventar = inventar;
        this.upgradeManager = upgradeManager;
        this.questManager = questManager;
        RecalculateEnergyProduction();



        meshSolarCell = prefabManager.instObj_solarCell.GetComponent<MeshFilter>().sharedMesh;
        materialSolarCell = prefabManager.instObj_solarCell.GetComponent<MeshRenderer>().sharedMaterial;
        mainSolarRenderOffset = Get.Vector.v3_to_v2(prefabManager.trans_FirstSolarCellPos.position);

    }
    public void CollectSaveData(SaveData.Game saveData)
    {
        saveData.energyProduction.solar.SolarCount = SolarCount;
        saveData.energyProduction.solar.BuilderCount = BuilderCount;
        saveData.energyProduction.solar.BoughtBuilderLvl = boughtBuilderLvl;
        saveData.energyProduction.solar.SolarCreateNewCount = SolarCreateNewCount;
        saveData.energyProduction.solar.ProCreateNewSolar = ProCreateNewSolar;
        saveData.energyProduction.solar.IsCreatingNewSolar = isCreatingNewSolar;
    }

    public void SpredSaveData(SaveData.Game saveData)
    {
        SolarCount = saveData.energyProduction.solar.SolarCount;
        BuilderCount = saveData.energyProduction.solar.BuilderCount;
        boughtBuilderLvl = saveData.energyProduction.solar.BoughtBuilderLvl;
        SolarCreateNewCount = saveData.energyProduction.solar.SolarCreateNewCount;
        ProCreateNewSolar = saveData.energyProduction.solar.ProCreateNewSolar;
        isCreatingNewSolar = saveData.energyProduction.solar.IsCreatingNewSolar;
        RecalculateEnergyProduction();
    }
    #region Preis

    public double NewSolarCellPrice => PriceOfOneSolar;
    public double NewBauarbeiterPrice => GetPriceOfBuilders(boughtBuilderLvl);
    public bool CanBuy_NewSolarCell => inventar.IsRecourceAvailable(NewSolarCellPrice, Inventar.ResourceTyp.Metal);
    public bool CanBuy_NewBauarbeiter => inventar.IsRecourceAvailable(NewBauarbeiterPrice, Inventar.ResourceTyp.Gold);

    #endregion


    #region Buy

    /// <summary>
    /// Takes one NewSolarCellPrice in metal, then adds count cells and notifies quests; nothing
    /// changes if metal is short.
    /// </summary>
    public bool TryBuy_SolarCells(double count)
    {


        if (inventar.TryTake(NewSolarCellPrice, Inventar.ResourceTyp.Metal))
        {
            AddSolarZelle(count);
            questManager.OnSolarPannelGetsBought();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Raises the builder level and reads that level's builder count from the balancing table; a
    /// batch already running keeps its size.
    /// </summary>
    public bool TryBuy_Bauarbeiter()
    {
        if (inventar.TryTake(NewBauarbeiterPrice, Inventar.ResourceTyp.Gold))
        {

            boughtBuilderLvl++;
            BuilderCount = NewBuildersCount(boughtBuilderLvl);
            questManager.OnBuyNewConstructionWorkeer();
            return true;
        }
        return false;
    }



    public void AddSolarZelle(double count)
    {
        SolarCount += count;
        RecalculateEnergyProduction();
    }
    #endregion
    private void RecalculateEnergyProduction()
    {
        // Rate from cell count, then multiplier; Update reruns this every frame, so multiplier
        // changes apply at once.
        this.EnergyPerSecond = GetEnergyProductionPerSecond(SolarCount);

        // --- Upgrades
        this.EnergyPerSecond *= upgradeManager.SolarProductionMultiplier;


    }
    #region Income
    public void Update()
    {
        RecalculateEnergyProduction();
        // A batch starts only when none is running and at least one builder exists; its size is
        // fixed to the builder count at that moment.
        if (!isCreatingNewSolar)
        {
            var myBauarbeiterCount = BuilderCount;
            if (myBauarbeiterCount > 0)
            {
                SolarCreateNewCount = myBauarbeiterCount;
                ProCreateNewSolar = 0f;
                isCreatingNewSolar = true;
            }
        }

        if (isCreatingNewSolar)
        {
            // Progress grows by deltaTime/10 per frame, so with 3 builders 3 cells are added after
            // about 10 seconds, and the next batch starts on the following frame.
            ProCreateNewSolar += Time.deltaTime / BUILD_TIME;
            if (ProCreateNewSolar >= 1)
            {
                ProCreateNewSolar = 0f;
                isCreatingNewSolar = false;
                AddSolarZelle(SolarCreateNewCount);
                SolarCreateNewCount = 0;
            }
        }
    }


    public double GetEnergyThisFrame() => EnergyPerSecond * Time.deltaTime;
    #endregion
    Vector2 GetPosOfSolarCell(int chunckX, int chunckY, int idxX, int idxY)
    {
        var xThisCell = idxX * OFFSET_X;
        var yThisCell = idxY * OFFSET_Y;

        var chunksBeforeX = idxX / CHUNK_SIDE_LENGTH;
        var xThisChunk = xThisCell + chunksBeforeX * OFFSET_CHUNK_X;

        var chunksBeforeY = idxY / CHUNK_SIDE_LENGTH;
        var yThisChunk = yThisCell + chunksBeforeY * OFFSET_CHUNK_Y;


        return new Vector2(xThisChunk, yThisChunk);
    }

    /// <summary>
    /// Maps an index to a grid position so indices fill growing square shells. Shell k holds k*k to
    /// (k+1)^2-1, running along row y=k from x=0 to k, then down column x=k to y=0. Example:
    /// 4→(0,2), 5→(1,2), 6→(2,2), 7→(2,1), 8→(2,0). The 1e-5 keeps the square root from rounding
    /// just below a whole number.
    /// </summary>
    static Vector2 GetVector2FromIndex(int i)
    {

        int layer = (int)System.Math.Floor(System.Math.Sqrt(i) + 1e-5);
        int layerStart = layer * layer;
        int delta = i - layerStart;

        int half = Mathf.Max(delta - layer, 0);
        int yOnFace = layer - half;
        int xOnFace = delta - half;


        return new Vector2(xOnFace, yOnFace);
    }
    public double GetBuildersCount(int offset) => NewBuildersCount(boughtBuilderLvl + offset);
    public double GetConstructionWorkerPrice(int offset) => Logic.Balancing.CC.EnergyProduction.Solar.GetPriceOfBuilders(boughtBuilderLvl + offset);

    public void UpdateRendering()
    {
        // Matrices are cached: only cells beyond the cached count get a new one, appended in index
        // order.
        while (allModelMats.Count < SolarCount)
        {
            if (allModelMats.Count >= MAX_RENDER_SOLAR_COUNT)
                break;

            var nextMatsIdx = allModelMats.Count;


            // Example: index 237 is chunk 2 and cell 37 inside it; both go through the shell
            // layout.
            var chunkNr = nextMatsIdx / CELLS_PER_CHUNK;
            var inChunkIdx = nextMatsIdx - chunkNr * CELLS_PER_CHUNK;
            var cellIdx = GetVector2FromIndex(inChunkIdx);
            var chunkIdx = GetVector2FromIndex(chunkNr);


            cellIdx.x *= OFFSET_X;
            cellIdx.y *= OFFSET_Y;

            // One chunk step spans nine cell spacings plus the chunk gap: 9*6+15 = 69 in x and
            // 9*4+15 = 51 in y.
            chunkIdx.x = (CHUNK_SIDE_LENGTH - 1) * OFFSET_X * chunkIdx.x + OFFSET_CHUNK_X * chunkIdx.x;
            chunkIdx.y = (CHUNK_SIDE_LENGTH - 1) * OFFSET_Y * chunkIdx.y + OFFSET_CHUNK_Y * chunkIdx.y;

            // Negating y lays rows out in the negative direction from mainSolarRenderOffset, the
            // first cell's position.
            cellIdx.y *= -1;
            chunkIdx.y *= -1;


            var newModelMat = Matrix4x4.Translate(Get.Vector.v2_to_v3(cellIdx + chunkIdx + mainSolarRenderOffset));

            allModelMats.Add(newModelMat);
        }
        // Drawn in slices of at most 1023 instances, the per-call limit of DrawMeshInstanced.
        for (int i = 0; i < allModelMats.Count; i += 1023)
            Graphics.DrawMeshInstanced(meshSolarCell, 0, materialSolarCell, allModelMats.GetRange(i, Mathf.Min(1023, allModelMats.Count - i)));
    }
}
}
