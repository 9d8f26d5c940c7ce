using UnityEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Logic;

namespace Logic
{
    public class FlowFieldManager
    {

        /// <summary>
        /// Bounds the pathfinding loop; reaching it throws instead of hanging the background task.
        /// </summary>
        private const int MAX_ITERATIONS = 100 * 1000;

        //neighbors die auch gegen wände anlaufen können für custom angles die nicht genau an egden von cells ankommen, aber trotzdem wänden entlanglaufen können sollen.
        private static readonly Vector2Int[] neighborList = new Vector2Int[8]{
            new(0, 1), //N
            new(1, 1), //NE
            new(1, 0), //E
            new(1, -1), //SE
            new(0, -1), //S
            new(-1, -1), //SW
            new(-1, 0), //W
            new(-1, 1) //NW
        };


        private PlacableObjectManager placableObjectManager;

        /// <summary>
        /// These flags are shared between the main thread and the task without locking; the task
        /// only ever sets them after finishing its work.
        /// </summary>
        private bool startNewRecalculation = false;
        private volatile bool isTaskFree = true;
        private volatile bool isTaskFinished = false;
        private Task currentTask = null;

        //global variables -> memory allocation for dijkstra pathfinding
        private byte[,] flowFieldBuffer;
        private Vector2[,] flowFieldBufferVector2;
        private bool[,] besetztMap;
        private float[,] distanceMap;
        private bool[,] closedMap;
        

        public readonly int width;
        public readonly int height;
        public uint flowFieldIdx { get; private set; } = 0;
        public Vector2[,] flowField { get; private set; }

        public FlowFieldManager(PlacableObjectManager placableObjectManager)
        {
            this.placableObjectManager = placableObjectManager;
            width = placableObjectManager.Width;
            height = placableObjectManager.Height;
            flowField = new Vector2[width, height];

            flowFieldBufferVector2 = new Vector2[width, height];

            //memory allocation for dijkstra pathfinding
            flowFieldBuffer = new byte[width, height];
            besetztMap = new bool[width, height];
            distanceMap = new float[width, height];
            closedMap = new bool[width, height];
        }


        /// <summary>
        /// Only sets a flag; the work starts in Update once no task is running, so many calls in
        /// one frame cause a single recalculation.
        /// </summary>
        public void Recalculate()
        {
            startNewRecalculation = true;
        }

        private void MainStartCalculateFlowField()
        {
            if (!isTaskFree)
            {
                throw new InvalidOperationException("Diese funktion darf nicht aufgerufen werden, wenn ein task noch aktiv ist");
            }

            //coppy objekts, falls zwischendrin welche movedwerden o.ä. soll trotzdem ein working flowfield entsthen
            var placedObjsPositionCopy = new List<Vector2Int>(placableObjectManager.gridControler.ActivGrid.placableObjsPosition.ConvertAll(pos => new Vector2Int(pos.x, pos.y)));
            var placedBuildingsPositionCopy = new List<Vector2Int>(placableObjectManager.gridControler.ActivGrid.buildingsPosition.ConvertAll(pos => new Vector2Int(pos.x, pos.y)));


            currentTask = new Task(() =>
            {
                try
                {
                    CalculateFlowFieldBuffer(placedObjsPositionCopy, placedBuildingsPositionCopy);
                    return;
                }
                catch (Exception ex)
                {
                    Debug.LogError("Fehler beim Berechnen des Flow Fields: " + ex.Message);
                }
                finally
                {
                    // Runs even when the calculation throws, so Update copies whatever is in the
                    // buffer and the manager can start again. Finished is set before free, so
                    // this flag can never arrive after a new task has started.
                    isTaskFinished = true;
                    isTaskFree = true;
                }

            });
            isTaskFinished = false;
            isTaskFree = false;
            currentTask.Start();    
        }

        /// <summary>
        /// Ohne Begründung in onDestroy muss diese Methode jedenfrme aufgerufen werden
        /// </summary>
        public void Update()
        {
            if (isTaskFinished && isTaskFree)
            {
                isTaskFinished = false;
                // The copy must happen before a new task starts, because the task writes into the
                // same buffer.
                CoppyBufferToMainFlowField();
            }

            if (startNewRecalculation && isTaskFree)
            {
                startNewRecalculation = false;
                MainStartCalculateFlowField();
            }
        }

        private void CoppyBufferToMainFlowField()
        {
            if (!isTaskFree)
            {
                throw new InvalidOperationException("Eigentlich sollte sofort das ergebnis gespeichert werden, bevor ein neuer task anfaengt");
            }

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    flowField[x, y] = flowFieldBufferVector2[x, y];
                }
            }
            // Incremented on each published field so consumers can detect a change.
            flowFieldIdx++;
        }

        private void CalculateFlowFieldBuffer(List<Vector2Int> placedObjsPositions, List<Vector2Int> placedBuildingsPositions)
        {
            // This is a dijkstra pathfind algorithm-ish
            // Start from the end(not from target) walking to the cells neighbors and adds them to the list to check again for neighbors.
            // This cycle keeps going until there are no more cells to check.
            // Every time a cell is visited, it calculates the distance and sets the direction to move from the origin of this current cell and  saves the distance of this cell.
            // If this cell it visited again (because it has multiple neighbors that are closer to the target), it either updates the distance if its lower or not if its greater.

            // Set all Values to default Values
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    flowFieldBuffer[x, y] = 0;
                    besetztMap[x, y] = false;
                    distanceMap[x, y] = float.MaxValue;
                    closedMap[x, y] = false;
                }
            }

            // Add besetztmaps
            foreach (Vector2Int pos in placedObjsPositions)
            {
                besetztMap[pos.x, pos.y] = true;
            }


            // List of the cells still to visit
            List<Vector2Int> to_visit = new List<Vector2Int>();

            // Add all field cells as target to the list and set their distance to 0
            foreach (var buildingPos in placedBuildingsPositions)
            {
                to_visit.Add(buildingPos);
                // Buildings are the targets at distance 0; nothing clears their occupied flag
                // here, so a building also placed as an object is never expanded.
                distanceMap[buildingPos.x, buildingPos.y] = 0;
            }
            int maxFailcounter = 0;
            while (maxFailcounter < MAX_ITERATIONS)
            {
                if (to_visit.Count <= 0)
                {
                    break;
                }
                maxFailcounter++;

                // Removing from the front of a list is a FIFO queue, not a priority queue; cells
                // are reopened whenever a shorter distance is found.
                Vector2Int currentVistedCellPos = to_visit[0];
                to_visit.RemoveAt(0);
                closedMap[currentVistedCellPos.x, currentVistedCellPos.y] = true;

                // The count of pops is what MAX_ITERATIONS limits, not the number of cells.
                float distance = distanceMap[currentVistedCellPos.x, currentVistedCellPos.y];

                // Iterate over all neighbors of the cell
                for (byte nIdx = 0; nIdx < 8; nIdx++)
                {
                    // Neighbor position
                    Vector2Int nPos = currentVistedCellPos + neighborList[nIdx];

                    // If neighbor out of bounds, continue
                    if (
                        nPos.x < 0
                     || nPos.y < 0
                     || nPos.x >= width
                     || nPos.y >= height
                     || closedMap[nPos.x, nPos.y]
                     || besetztMap[nPos.x, nPos.y]
                     )
                    {
                        continue;
                    }

                    //surrounding cells prüfen
                    if (nIdx % 2 == 0)
                    {
                        // If neighbor index is even, it is a cardinal direction (N, E, S, W)

                        float tempDistance = distance + 1;

                        // If new distance to neighbor is less, update
                        if (tempDistance < distanceMap[nPos.x, nPos.y])
                        {
                            flowFieldBuffer[nPos.x, nPos.y] = nIdx;
                            distanceMap[nPos.x, nPos.y] = tempDistance;
                            to_visit.Add(nPos);
                        }
                    }
                    else
                    {

                        float tempDistance = distance + 1.4142135f;

                        //schauen ob möglich neigbouors sind die wir besuchen können dd.h. kein collider
                        if (tempDistance < distanceMap[nPos.x, nPos.y])
                        {
                            // The two cardinal cells flanking a diagonal; e.g. for NE (1) they are
                            // N (0) and E (2). A diagonal step needs both free so paths never cut
                            // a blocked corner.
                            int nIdxRight = (nIdx + 7) % 8;
                            int nIdxLeft = (nIdx + 9) % 8;
                            Vector2Int npRight = neighborList[nIdxRight] + currentVistedCellPos;
                            Vector2Int npLeft = neighborList[nIdxLeft] + currentVistedCellPos;

                            if (
                                !besetztMap[npRight.x, npRight.y]
                                && !besetztMap[npLeft.x, npLeft.y])//wenn beide freie diagonal wege vonn unserem zentralen knotenpunkt gefunden wurden, können wir weiter gehen.
                            {
                                flowFieldBuffer[nPos.x, nPos.y] = nIdx;
                                distanceMap[nPos.x, nPos.y] = tempDistance;
                                to_visit.Add(nPos);
                            }
                        }
                    }
                }
            }



            // Failsave incase of unprecidicted resule
            if (maxFailcounter == MAX_ITERATIONS)
            {
                throw new System.InvalidOperationException("Funktion hat zu lange gedauert");
            }
            else if (placedBuildingsPositions.Count == 0)
            {
                //wenn man ein haus abxreißt
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        flowFieldBufferVector2[x, y] = new Vector2(0, 0);
                    }
                }
            }
            else
            {
                // We resume iterating over the map and calculate the Direction the Enemy should be walking by finding the neighbor with the lowest distance.
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        // Stored index points from the parent to this cell; adding 4 reverses it
                        // so the vector points toward the building. A cell the search never
                        // reached has no way there and gets a zero vector.
                        int reversedIdx = (flowFieldBuffer[x, y] + 4) % 8;
                        flowFieldBufferVector2[x, y] = neighborList[reversedIdx];
                        flowFieldBufferVector2[x, y] = distanceMap[x, y] == float.MaxValue ? Vector2.zero : flowFieldBufferVector2[x, y].normalized;
                    }
                }

                // Occupied cells get a zero vector, which EnemyMovementCPU uses to detect that an
                // enemy has entered a blocked cell.
                foreach (Vector2Int pos in placedObjsPositions)
                {
                    flowFieldBufferVector2[pos.x, pos.y] = new Vector2(0, 0);
                }            
            }
        }
    }
}
