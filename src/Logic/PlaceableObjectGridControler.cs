/*
 * Tracks which placeable object occupies each cell of a grid sized from the balancing settings.
 * The complete grid holds every placed object and checks free space, including fog of war, before
 * PlaceObj. CoppyFromCompleteToActive makes the active grid as a copy of it, so objects can be
 * removed from the active grid without touching the complete one. Each grid keeps its cell array,
 * its object list and its lists of occupied cells and building cells in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Logic
{
    public class PlaceableObjectGridControler
    {
        public int Width { get; private set; }
        public int Height { get; private set; }
        readonly FogChunkManager fogChunkManager;
        public PlaceableObjectGridControler(FogChunkManager fogChunkManager)
        {
            Width = Balancing.TowerDefece.GridSize.x;
            Height = Balancing.TowerDefece.GridSize.y;
            // Only the complete grid exists after construction; ActivGrid stays null until the
            // first copy.
            CompleteGrid = new Complete(Width, Height, fogChunkManager);
            this.fogChunkManager = fogChunkManager;
        }
        public Active ActivGrid { get; private set; }
        public Complete CompleteGrid { get; private set; }
        public void CoppyFromCompleteToActive()
        {
            ActivGrid = new Active(CompleteGrid);
        }
        public abstract class Grid
        {

            public int Width { get; protected set; }
            public int Height { get; protected set; }
            public List<PlacabledObject> placedObjects { get; protected set; } = new List<PlacabledObject>();
            /// <summary>
            /// One entry per occupied cell; buildingsPosition holds the subset covered by
            /// buildings.
            /// </summary>
            public List<Vector2Int> placableObjsPosition { get; private set; } = new List<Vector2Int>();
            public List<Vector2Int> buildingsPosition { get; private set; } = new List<Vector2Int>();
            protected PlacabledObject[,] grid;

            public Grid(int width, int height)
            {
                Width = width;
                Height = height;
                grid = new PlacabledObject[width, height];
            }
            /// <summary>
            /// Copies cells and lists, but the objects themselves are shared; later layout changes
            /// to either grid do not affect the other.
            /// </summary>
            public Grid(Grid data) : this(data.Width, data.Height)
            {
                this.placedObjects.AddRange(data.placedObjects);
                for (int w = 0; w < Width; w++)
                    for (int h = 0; h < Height; h++)
                        grid[w, h] = data.grid[w, h];
                this.placableObjsPosition.AddRange(data.placableObjsPosition);
                this.buildingsPosition.AddRange(data.buildingsPosition);
            }

            protected bool IsPositionInsideGrid(int x, int y) { return x >= 0 && y >= 0 && x < Width && y < Height; }
            /// <summary>
            /// True when the whole w by h rectangle fits: with Width 10 and x 8, w 2 fits and w 3
            /// does not.
            /// </summary>
            protected bool IsPositionInsideGrid(int x, int y, int w, int h) { return x >= 0 && y >= 0 && x + w <= Width && !(y + h > Height); }

            public void RemoveObj(PlacabledObject obj)
            {
                // An object that is not placed down owns no cells, so there is nothing to remove.
                if (!obj.IsObjectPlacedDown) return;
                int xPos = obj.X;
                int yPos = obj.Y;
                int w = obj.W;
                int h = obj.H;
                if (!IsPositionInsideGrid(xPos, yPos, w, h)) throw new System.ArgumentException("Das Objekt liegt ausserhalb der Grenzen des Grids.");
                // All cells are checked before any is cleared, so a conflict throws with the grid
                // unchanged.
                for (int x = xPos; x < xPos + w; x++)
                    for (int y = yPos; y < yPos + h; y++)
                        if (grid[x, y] != obj)
                            if (grid[x, y] != null)
                                throw new ArgumentException("Das Objekt ist nicht entfernbar, da ein anderes objekt an der stelle steht");
                for (int x = xPos; x < xPos + w; x++)
                    for (int y = yPos; y < yPos + h; y++)
                    {
                        grid[x, y] = null;
                        // List.Remove drops one matching entry per cell.
                        placableObjsPosition.Remove(new Vector2Int(x, y));
                        if (obj is Building)
                            buildingsPosition.Remove(new Vector2Int(x, y));
                    }
                placedObjects.Remove(obj);
            }

            /// <summary>
            /// Returns null both for empty cells and for positions outside the grid.
            /// </summary>
            public PlacabledObject GetObjAt(int x, int y)
            {
                if (!IsPositionInsideGrid(x, y)) return null;
                else return grid[x, y];
            }
            public bool IsEmpty()
            {
                return placedObjects.Count == 0;
            }
        }
        public class Active : Grid
        {
            public Active(int width, int height) : base(width, height) { }
            public Active(Grid data) : base(data) { }

        }
        public class Complete : Grid
        {
            readonly FogChunkManager fogChunkManager;
            public Complete(int width, int height, FogChunkManager fogChunkManager) : base(width, height)
            {
                this.fogChunkManager = fogChunkManager;
            }
            /// <summary>
            /// Tests the hover footprint; cells already held by obj itself count as free, so an
            /// object can be moved onto part of its own spot.
            /// </summary>
            public bool IsPositionFree(PlacabledObject obj, bool canBePlacedInFogOfWar)
            {
                int xPos = obj.Hover_X;
                int yPos = obj.Hover_Y;
                int w = obj.Hover_W;
                int h = obj.Hover_H;
                if (!IsPositionInsideGrid(xPos, yPos, w, h)) return false;
                for (int x = xPos; x < xPos + w; x++)
                    for (int y = yPos; y < yPos + h; y++)
                    {
                        PlacabledObject o = grid[x, y];
                        if (o != null)
                            if (!o.Equals(obj)) return false;
                        // Fog blocks a cell only when the object is not allowed in fog of war.
                        if (!canBePlacedInFogOfWar)
                            if (this.fogChunkManager.IsPosInsideFogOfWar(new Vector2Int(x, y)))
                                return false;
                    }
                return true;
            }
            /// <summary>
            /// Assumes IsPositionFree has passed; it clears the object's old footprint first, so
            /// placing an already placed object moves it.
            /// </summary>
            public void PlaceObj(PlacabledObject obj)
            {
                RemoveObj(obj);
                int xPos = obj.Hover_X;
                int yPos = obj.Hover_Y;
                int w = obj.Hover_W;
                int h = obj.Hover_H;
                for (int x = xPos; x < xPos + w; x++)
                    for (int y = yPos; y < yPos + h; y++)
                    {
                        grid[x, y] = obj;
                        placableObjsPosition.Add(new Vector2Int(x, y));
                        if (obj is Building)
                            buildingsPosition.Add(new Vector2Int(x, y));
                    }
                placedObjects.Add(obj);
            }
        }
    }
}
