/*
 * Generates random stone obstacles for a new game and places them on the grid. GenerateStoneMap
 * marks about 22% of cells as stone, favouring cells beside existing stones and rejecting any
 * stone that would split the free cells into separate regions, then clears a strip at the origin.
 * CreateTerrain merges stones into 2x2 blocks where it can, spawns the rest as single stones and
 * records every stone in saveData.placedObjs.
 */
using Logic;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;
using UnityEngine;
using static SaveData.Game;

namespace Logic
{
    public class TerrainManager
    {
        public TerrainManager(PrefabManager prefabManager, PlacableObjectManager placableObjectManager)
        {
            this.prefabManager = prefabManager;
            this.placableObjectManager = placableObjectManager;
        }

        public void CreateTerrain(SaveData.Game saveData)
        {
            bool[,] map = GenerateStoneMap(0.22f);

            int width = placableObjectManager.gridControler.Width;
            int height = placableObjectManager.gridControler.Height;
            HashSet<Vector2Int> remainingStones = new HashSet<Vector2Int>();

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (map[x, y])
                    {
                        remainingStones.Add(new Vector2Int(x, y));
                    }
                }
            }

            // remainingToProcess visits each stone cell once as a start, while remainingStones
            // shrinks as blocks are claimed, so a cell can belong to at most one 2x2 block.
            HashSet<Vector2Int> remainingToProcess = new HashSet<Vector2Int>(remainingStones);
            List<Vector2Int> placedTwoByTwoStones = new List<Vector2Int>();

            while (remainingToProcess.Count > 0)
            {
                Vector2Int start = remainingToProcess.First();
                remainingToProcess.Remove(start);

                // The four cells of a 2x2 block, relative to its corner with the lowest x and y.
                Vector2Int[] blockOffsets = new Vector2Int[]
                {
                    new Vector2Int(0, 0),
                    new Vector2Int(1, 0),
                    new Vector2Int(0, 1),
                    new Vector2Int(1, 1),
                };

                Vector2Int? foundTopLeft = null;

                // Tries the four blocks that contain start, with corners at offsets (-1,-1),
                // (-1,0), (0,-1) and (0,0) in that order, and takes the first whose cells are all
                // unclaimed stones. For example, start (5,5) with stones at (4,4), (5,4), (4,5)
                // and (5,5) gives corner (4,4).
                for (int dx = -1; dx <= 0 && foundTopLeft == null; dx++)
                {
                    for (int dy = -1; dy <= 0 && foundTopLeft == null; dy++)
                    {
                        bool allExist = true;
                        for (int i = 0; i < blockOffsets.Length; i++)
                        {
                            Vector2Int offset = blockOffsets[i];
                            Vector2Int checkPos = start + offset + new Vector2Int(dx, dy);
                            if (!remainingStones.Contains(checkPos))
                            {
                                allExist = false;
                                break;
                            }
                        }
                        if (allExist)
                        {
                            foundTopLeft = start + new Vector2Int(dx, dy);
                        }
                    }
                }

                // Claimed cells stay in remainingToProcess, but every candidate block of such a
                // cell includes the cell itself, which is no longer in remainingStones, so it can
                // never form a second block.
                if (foundTopLeft.HasValue)
                {
                    placedTwoByTwoStones.Add(foundTopLeft.Value);

                    // Entferne diese Felder aus remainingStones, damit nicht doppelt bearbeitet wird
                    for (int i = 0; i < blockOffsets.Length; i++)
                    {
                        Vector2Int offset = blockOffsets[i];
                        Vector2Int removePos = foundTopLeft.Value + offset;
                        remainingStones.Remove(removePos);
                    }
                }
            }

            // Erstelle die übrig gebliebenen 1x1-Steine
            foreach (Vector2Int pos in remainingStones)
            {
                SpawnStone(OBJ_NAME_Stone1, pos);
            }

            // Erstelle die 2x2-Steine
            foreach (Vector2Int pos in placedTwoByTwoStones)
            {
                SpawnStone(OBJ_NAME_Stone2, pos);
            }



            #region local func


            // Places the stone through the same StartHover, UpdateHover and EndHover sequence used
            // for placed objects, with a 50/50 random flag as UpdateHover's third argument, then
            // marks it placed and adds its save entry.
            void SpawnStone(string name, Vector2Int pos)
            {
                SO.PlacableObject stoneSO = prefabManager.GetPlacedObject(name);
                Stone stone = placableObjectManager.CreatePlacableObject(stoneSO, false) as Stone;

                stone.StartHover();
                stone.UpdateHover(pos.x, pos.y, UnityEngine.Random.value >= 0.5, true);
                stone.EndHover(false, true);
                stone.RemoveObjFromCompleGrid();
                stone.SetIsObjectPlacedDown(true);
                saveData.placedObjs.Add(new SaveData.Game.PlacabledObject.Stone(stone));
            }


            #endregion
        }
        private bool[,] GenerateStoneMap(float proSteineAnzahl)
        {
            int width = placableObjectManager.gridControler.Width;
            int height = placableObjectManager.gridControler.Height;
            bool[,] map = new bool[width, height];

            void FreeRect(int x, int y, int w, int h)
            {
                for (int i = x; i < x + w; i++)
                    for (int j = y; j < y + h; j++)
                        map[i, j] = false;
            }


            // The target count truncates; for example, a 40 by 30 grid at 0.22 gives 264 stones.
            int steinAnzahl = (int)(width * height * proSteineAnzahl);
            System.Random rand = new System.Random();

            for (int i = 0; i < steinAnzahl; i++)
            {
                bool platziert = false;
                // Retries until a position is accepted, and each attempt runs a full connectivity
                // check over the grid.
                while (!platziert)
                {
                    var (x, y) = GetWeightedRandomPosition(map, width, height, rand);

                    // Border cells never receive a stone; the picker already limits itself to
                    // interior cells, but its (1, 1) fallback can return a cell that is already
                    // stone.
                    if (x > 0 && x < width - 1 && y > 0 && y < height - 1 && !map[x, y])
                    {
                        map[x, y] = true;

                        if (AreAllFreeFieldsConnected(map, width, height))
                            platziert = true;
                        else
                            map[x, y] = false;
                    }
                }
            }


            // Clears a 40 by 4 area at the origin after placement, which requires the grid to be
            // at least 40 wide and 4 high.
            FreeRect(0, 0, 40, 4);



            return map;
        }





        /// <summary>
        /// Finds the first free cell scanning column by column, flood-fills from it, then fails if
        /// any free cell was not reached.
        /// </summary>
        private bool AreAllFreeFieldsConnected(bool[,] map, int width, int height)
        {
            bool[,] visited = new bool[width, height];
            int startX = -1, startY = -1;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (!map[x, y])
                    {
                        startX = x;
                        startY = y;
                        break;
                    }
                }
                if (startX != -1) break; // Gleich raus, erstes freies Feld gefunden
            }
            if (startX == -1) return true; // keine freien Felder, also ist trivial

            FloodFill(map, visited, startX, startY, width, height);

            // Alle freien Felder müssen von der Flutung erreicht sein
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    if (!map[x, y] && !visited[x, y])
                        return false;

            return true;
        }

        /// <summary>
        /// Breadth-first flood fill over free cells that marks every cell reachable from the start
        /// in visited.
        /// </summary>
        void FloodFill(bool[,] map, bool[,] visited, int startX, int startY, int width, int height)
        {
            var queue = new Queue<(int x, int y)>();
            queue.Enqueue((startX, startY));
            visited[startX, startY] = true;

            // Nur horizontale und vertikale Nachbarn (kein diagonal)
            int[] dx = { 1, -1, 0, 0 };
            int[] dy = { 0, 0, 1, -1 };

            while (queue.Count > 0)
            {
                var (cx, cy) = queue.Dequeue();

                for (int i = 0; i < 4; i++)
                {
                    int nx = cx + dx[i];
                    int ny = cy + dy[i];

                    if (nx < 0 || ny < 0 || nx >= width || ny >= height)
                        continue;

                    // Freies Feld (map[nx, ny] == false) und noch nicht besucht
                    if (!map[nx, ny] && !visited[nx, ny])
                    {
                        visited[nx, ny] = true;
                        queue.Enqueue((nx, ny));
                    }
                }
            }
        }


        /// <summary>
        /// Builds a weighted list of free interior cells, giving weight 30 to a cell with at least
        /// one orthogonal stone neighbour and weight 1 to any other, so stones tend to grow in
        /// clusters. For example, 90 lone cells and 10 cells beside stones give a total of 390, and
        /// each neighbouring cell has a 30/390 chance.
        /// </summary>
        private (int x, int y) GetWeightedRandomPosition(bool[,] map, int width, int height, System.Random rand)
        {
            var candidates = new List<(int x, int y, int weight)>();
            int totalWeight = 0;

            // Bewerte freie Felder, zB je nach Anzahl benachbarter Steine
            for (int x = 1; x < width - 1; x++)
            {
                for (int y = 1; y < height - 1; y++)
                {
                    if (!map[x, y]) // nur freie Felder
                    {
                        int neighborStones = GetNeighborStoneCount(map, x, y, width, height);

                        int ownWeight = 1;

                        int weightOfNeightbore = 1;
                        if (neighborStones >= 1)
                            weightOfNeightbore = 30;

                        int weight = ownWeight * weightOfNeightbore;

                        candidates.Add((x, y, weight));
                        totalWeight += weight;
                    }
                }
            }

            // r lies in [0, totalWeight), and the first candidate whose running sum exceeds r is
            // chosen. With no candidates, totalWeight is 0, Next(0, 0) returns 0, the loop does
            // nothing and the fallback is used.
            int r = rand.Next(0, totalWeight);
            int cumulative = 0;
            foreach (var c in candidates)
            {
                cumulative += c.weight;
                if (r < cumulative)
                    return (c.x, c.y);
            }

            // Falls nichts gefunden, fallback auf Feld (1, 1)
            return (1, 1);
        }

        /// <summary>
        /// Counts stones among the four orthogonal neighbours, skipping neighbours that lie outside
        /// the grid.
        /// </summary>
        private int GetNeighborStoneCount(bool[,] map, int x, int y, int width, int height)
        {
            int count = 0;
            if (x > 0 && map[x - 1, y]) count++;
            if (x < width - 1 && map[x + 1, y]) count++;
            if (y > 0 && map[x, y - 1]) count++;
            if (y < height - 1 && map[x, y + 1]) count++;
            return count;
        }

        const string OBJ_NAME_Stone1 = "stone1";
        const string OBJ_NAME_Stone2 = "stone2";
        readonly PrefabManager prefabManager;
        readonly PlacableObjectManager placableObjectManager;
    }
}
