/*
 * Manages a 4 by 12 grid of fog-of-war chunks, each 10 world units square, that the player unlocks
 * with gold. Construction creates one chunk and one graphics instance per grid cell. Update
 * records which unbought chunk lies under the mouse grid point, and a 3D click selects that chunk
 * and opens the chunk UI. Buying checks the enemy spawn row, the price and ownership before gold
 * is taken. The saveable methods write and restore the set of bought chunk positions.
 */
using static Logic.Balancing;
using static Logic.Balancing.TowerDefece;
using Get;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace Logic
{
    public class FogChunkManager : ISaveable_Game
    {
        public const int CHUNK_SIZE = 10;
        public const int CHUNK_COUNT_X = 4;
        public const int CHUNK_COUNT_Y = 12;

        public int UnlockedChunkCount
        {
            // Recounted on every access. GetPrice depends on it, so prices change as soon as a
            // chunk is marked bought.
            get { return this.chunks.Sum(x => x.IsBought ? 1 : 0); }
        }
        public bool CanBuyAnyChunk
        {
            get
            {
                return chunks.Any(x =>
                        !x.IsBought &&
                        CanBuyChunk(x.ChunkPos));
            }
        }
        /// <summary>
        /// Returns a new array each call, so callers cannot add or remove entries in the internal
        /// list.
        /// </summary>
        public Chunk[] GetAllChunks { get => chunks.ToArray(); }

        private readonly InputSheet inputSheet;
        private readonly PrefabManager prefabManager;
        private readonly UI.MainUI mainUI;
        private readonly QuestManager questManager;
        private readonly TowerDefence towerDefence;
        private readonly Inventar inventar;
        /// <summary>
        /// Holds 4 * 12 = 48 chunks after construction, created column by column, with x outer and
        /// y inner.
        /// </summary>
        private List<Chunk> chunks = new();
        /// <summary>
        /// Set by Update and read by OnClickIn3D, so a click acts on the chunk that was hovered in
        /// the last Update.
        /// </summary>
        private Chunk currentHoveredChunk;

        public FogChunkManager(
            InputSheet inputSheet, PrefabManager prefabManager,
            Inventar inventar, UI.MainUI mainUI, QuestManager questManager,TowerDefence towerDefence)
        {
            this.inputSheet = inputSheet;
            this.prefabManager = prefabManager;
            this.mainUI = mainUI;
            this.questManager = questManager;
            this.towerDefence = towerDefence;

            this.inventar = inventar;
            inputSheet.OnClickIn3D += OnClickIn3D;
            Init(CHUNK_COUNT_X, CHUNK_COUNT_Y);
        }
        public void OnBuildingHovermode(bool  hoverModeIsOn)
        {
            foreach (var item in chunks) 
            {
                item.Gfx.OnHoverModePlacableObj(hoverModeIsOn);
            }
        }
        #region init
        private void Init(int chunkCountX, int chunkCountY)
        {
            //Chunks pos erstellen als gfx und abspeichern
            for (int x = 0; x < chunkCountX; x++)
            {
                for (int y = 0; y < chunkCountY; y++)
                {
                    CreateNewChunk(x, y);
                }
            }

        }
        private void CreateNewChunk(int x, int y)
        {
            var instObj = UnityEngine.Object.Instantiate(prefabManager.instObj_FogOfWarChunk);
            instObj.transform.SetParent(prefabManager.transParentFOW);

            var gfxHandler = instObj.GetComponent<ChunkGfxHandler>();

            // The prefab must carry a ChunkGfxHandler, because every chunk drives its hover,
            // selection and fog visuals through it.
            if (gfxHandler == null)
            {
                throw new System.Exception("das prefab muss das scipt ChunkHandler bekommen");
            }

            Chunk newChunk = new Chunk(new Vector2Int(x, y), gfxHandler);

            chunks.Add(newChunk);
        }
        #endregion 
        public bool IsPosInsideFogOfWar(Vector2Int pos) 
        {
            foreach (var item in chunks)
            {
                if (!item.IsBought && item.IsPosInsideChunk(pos))
                {
                    return true;
                }
            }
            return false;
        }
        public void Update() 
        {
            // Chunks whose row is at or beyond the first enemy spawn row cannot be hovered,
            // selected or bought.
            int firstEnemySpawnChunkY = Enemy.GetFirstEnemySpawnChunkY(towerDefence.bigCristallManager.CurrentCristallIdx);
            currentHoveredChunk = null;

            if (inputSheet.td.MouseIntersectionPoint_Grid.HasValue) 
            {
                Vector2Int intersection = inputSheet.td.MouseIntersectionPoint_Grid.Value;

                foreach (var item in chunks)
                {

                    if (!item.IsBought)
                    {
                        // Only eligible unbought chunks get their hover flag updated here. Chunks
                        // at or past the spawn row keep their flag until the mouse leaves the
                        // grid.
                        if (firstEnemySpawnChunkY > item.ChunkPos.y)
                        {
                            if (item.IsPosInsideChunk(intersection))
                            {
                                currentHoveredChunk = item;
                                item.Gfx.SetHovered(true);
                            }
                            else
                            {
                                item.Gfx.SetHovered(false);
                            }
                        }

                    }
                }
            }
            else
            {
                foreach (var item in chunks)
                    item.Gfx.SetHovered(false);
            }
        }
        public void UnselectAllChunks() {

            foreach (var item in chunks)
            {
                if (!item.IsBought)
                {
                    item.Gfx.SetSelected(false);
                }
            }
        }
        private void OnClickIn3D() 
        {
            int firstEnemySpawnChunkY =Enemy.GetFirstEnemySpawnChunkY(towerDefence.bigCristallManager.CurrentCristallIdx);
            // Every click first clears the selection and closes the chunk UI, so clicking outside
            // an eligible chunk deselects.
            UnselectAllChunks();

            mainUI.Chunk.MainCloseUI();

            if (currentHoveredChunk !=null && !currentHoveredChunk.IsBought)
            {
                if(firstEnemySpawnChunkY > currentHoveredChunk.ChunkPos.y)
                {
                    currentHoveredChunk.Gfx.SetSelected(true);
                    mainUI.Chunk.MainOpenUI(currentHoveredChunk);
                }
                
            }
        }
        public double GetPrice(Vector2Int chunkPos)
        {
            // The formula receives the chunk coordinates and the owned count. Example: with 3
            // chunks owned, the result for (2, 1) uses UnlockedChunkCount = 3, plus 1.
            return CC.FogOfWar.UnlockPice(chunkPos.x, chunkPos.y, UnlockedChunkCount) + 1;
        }
        public bool CanBuyChunk(Vector2Int chunkPos) 
        {
            int firstEnemySpawnChunkY = Enemy.GetFirstEnemySpawnChunkY(towerDefence.bigCristallManager.CurrentCristallIdx);
            // Rows are blocked from the spawn row onward. Example: if the spawn row is 5, rows 0
            // to 4 are buyable.
            if (chunkPos.y >= firstEnemySpawnChunkY) { return false; }

            double price = GetPrice(chunkPos);
            if (inventar.IsRecourceAvailable(price, Inventar.ResourceTyp.Gold))
            {

                foreach (var item in chunks)
                {
                    if (item.ChunkPos == chunkPos)
                    {
                        // A position with no matching chunk falls through to false, as does an
                        // already bought chunk.
                        return !item.IsBought;
                    }
                }
            }
            return false;
        }
        public bool TryBuyChunk(Vector2Int chunkPos)
        {
            if (CanBuyChunk(chunkPos))
            {
                foreach (var item in chunks)
                {
                    if (item.ChunkPos == chunkPos)
                    {
                        // The price is taken before SetToBought so the owned count matches the one
                        // CanBuyChunk checked.
                        double price = GetPrice(chunkPos);
                        inventar.TryTake(price, Inventar.ResourceTyp.Gold);

                        item.SetToBought();
                        questManager.OnChunnkBought();

                        return true;
                    }
                }
                // Reached only if CanBuyChunk passed but no chunk has the position.
                throw new Exception("Chunk das gekauft werden sollte, ist nicht gefunden worden");
            }
            return false;
        }

        #region speichern
        /// <summary>
        /// Destroys every chunk graphic and unsubscribes the click handler.
        /// </summary>
        public void Dispose()
        {
            foreach (var item in chunks)
            {
                UnityEngine.Object.Destroy(item.Gfx.gameObject);
            }
            chunks.Clear();

            inputSheet.OnClickIn3D -= OnClickIn3D;
        }

        public void CreateNewGame_SetupSaveData(SaveData.Game saveData)
        {
            // A new game starts with only chunk (1, 0) unlocked.
            saveData.fogOfWarUnlockedChunks.Add(new Vector2Int(1, 0));
        }

        public void CollectSaveData(SaveData.Game saveData)
        {
            // Cleared first so the saved list holds exactly the currently bought chunks, each
            // once.
            saveData.fogOfWarUnlockedChunks.Clear();
            foreach (var item in chunks)
            {
                if (item.IsBought)
                    saveData.fogOfWarUnlockedChunks.Add(item.ChunkPos);
            }
        }

        /// <summary>
        /// Must run on chunks that are not yet bought: SetToBought throws on a chunk that is
        /// already bought.
        /// </summary>
        public void SpredSaveData(SaveData.Game saveData)
        {
            HashSet<Vector2Int> ownedChunks = new HashSet<Vector2Int>();

            foreach (var item in chunks)
            {
                if (saveData.fogOfWarUnlockedChunks.Contains(item.ChunkPos))
                {
                    item.SetToBought();
                    ownedChunks.Add(item.ChunkPos);
                }
            }

            // A mismatch means saved positions outside the grid, or duplicates in the saved list,
            // since each grid chunk is counted once.
            if (ownedChunks.Count != saveData.fogOfWarUnlockedChunks.Count)
            {
                HashSet<Vector2Int> missing = new HashSet<Vector2Int>(saveData.fogOfWarUnlockedChunks);
                missing.ExceptWith(ownedChunks);

                HashSet<Vector2Int> excess = new HashSet<Vector2Int>(ownedChunks);
                excess.ExceptWith(saveData.fogOfWarUnlockedChunks);

                throw new Exception("Fehler beim Laden der Chunks: " +
                                    $"Erwartete Anzahl gespeicherter Chunks: {saveData.fogOfWarUnlockedChunks.Count}, " +
                                    $"tatsächlich geladene Chunks: {ownedChunks.Count}. " +
                                    $"Fehlende Chunks: {string.Join(", ", missing)}, " +
                                    $"zusätzliche Chunks: {string.Join(", ", excess)}.");
            }


            // Refreshes every chunk so unbought chunks show fog as well.
            foreach (var chunk in chunks)
            {
                chunk.RefreshGfxFog();
            }
        }
        #endregion
        public class Chunk 
        {
            public readonly Vector2Int ChunkPos;
            public readonly Vector2Int WorldPos;

            public bool IsBought { get; private set; }

            public readonly ChunkGfxHandler Gfx;

            public Chunk(Vector2Int chunkPos, ChunkGfxHandler handler) 
            {
                this.ChunkPos = chunkPos;
                // Example: chunk (2, 3) covers world x 20 to 29 and y 30 to 39, and its graphics
                // sit at the center (25, 35).
                WorldPos = chunkPos * CHUNK_SIZE;
                Gfx = handler;
                Gfx.transform.position = new Vector3(WorldPos.x + .5f * CHUNK_SIZE, 0, WorldPos.y + .5f * CHUNK_SIZE);
            }
            public bool IsPosInsideChunk(Vector2Int worldpos) {

                // Lower bounds are inclusive and upper bounds exclusive, so each grid point
                // belongs to exactly one chunk.
                if (worldpos.x >= WorldPos.x && worldpos.x < WorldPos.x + CHUNK_SIZE)
                {
                    if (worldpos.y >= WorldPos.y && worldpos.y < WorldPos.y + CHUNK_SIZE)
                    {
                        return true;
                    }
                }
                return false;
            }
            public void SetToBought() {
                // Buying twice is treated as an error, not ignored.
                if (IsBought) throw new System.Exception("chunk ist bereits gekaut");

                IsBought = true;
                Gfx.SetSelected(false);
                RefreshGfxFog();
            }
            public void RefreshGfxFog()
            {
                Gfx.SetFog(!IsBought);
            }
        }
    }
}
