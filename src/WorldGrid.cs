using System;
using UnityEngine;

/// <summary>
/// Splits a world area into rows x columns cells and keeps only the player's cell and its
/// neighbours active. Rows grow downward along negative y, columns along positive x.
/// </summary>
public class WorldGrid
{
    // The cells in the grid.
    WorldGridCell[] cells;

    // Cells that are surrounding the player.
    WorldGridCell[] adjacentCells = new WorldGridCell[MAX_ACTIVE_CELLS];

    // Cells that should be activated at any given time.
    WorldGridCell[] activeCells = new WorldGridCell[MAX_ACTIVE_CELLS];

    // Cells that are active during the previous update to the grid's position.
    WorldGridCell[] cellChangeBuffer = new WorldGridCell[MAX_ACTIVE_CELLS * 2];

    // The number of active cells in the buffer.
    const int MAX_ACTIVE_CELLS = 12;
    /// <summary>
    /// Counts of valid entries at the front of each buffer; entries past a count are stale and must
    /// not be read.
    /// </summary>
    int adjacentCellCount = 0;
    int activeCellCount = 0;
    int cellChangeCount = 0;

    bool isInit = false;

    WorldGridCellCoord lastCoord = WorldGridCellCoord.origin;
    /// <summary>
    /// Neighbour window relative to the player's cell: two rows above, one below, one column each
    /// side. With the centre cell this gives at most 12 cells, which is MAX_ACTIVE_CELLS.
    /// </summary>
    WorldGridCellCoord[] offsets = new WorldGridCellCoord[] {
        new WorldGridCellCoord() { r=-2, c=-1 },
        new WorldGridCellCoord() { r=-2, c=0 },
        new WorldGridCellCoord() { r=-2, c=1 },

        new WorldGridCellCoord() { r=-1, c=-1 },
        new WorldGridCellCoord() { r=-1, c=0 },
        new WorldGridCellCoord() { r=-1, c=1 },

        new WorldGridCellCoord() { r=0, c=-1 },
        new WorldGridCellCoord() { r=0, c=1 },

        new WorldGridCellCoord() { r=1, c=-1 },
        new WorldGridCellCoord() { r=1, c=0 },
        new WorldGridCellCoord() { r=1, c=1 }
    };

    // The number of rows in the grid.
    public int rows
    {
        get; private set;
    }

    // The number of columns in the grid.
    public int columns
    {
        get; private set;
    }

    public float worldWidth
    {
        get; private set;
    }

    public float worldHeight
    {
        get; private set;
    }

    public float cellWidth
    {
        get; private set;
    }

    public float cellHeight
    {
        get; private set;
    }

    public WorldGrid(WorldGridSettings settings) : this(settings.rows, settings.columns, settings.worldWidth, settings.worldHeight) { }

    public WorldGrid(
         int rows, int columns, float worldWidth, float worldHeight)
    {
        this.rows = rows;
        this.columns = columns;

        this.worldWidth = worldWidth;
        this.worldHeight = worldHeight;
        // A worked example: 600 units high over 10 rows gives 60-unit cells. Zero rows or columns
        // makes these infinite or NaN.
        this.cellHeight = worldHeight / rows;
        this.cellWidth = worldWidth / columns;

        cells = new WorldGridCell[rows * columns];

        for (int i = 0; i < cells.Length; i++)
        {
            cells[i] = new WorldGridCell(CoordFromIndex(i));
        }
    }

    /// <summary>
    /// Activates the cells around the starting position directly, with no prior set to deactivate.
    /// lastCoord is set first so the next UpdatePlayerPosition in the same cell does nothing.
    /// </summary>
    public void Init(Vector3 playerPos)
    {
        WorldGridCellCoord playerCoord = FromPosition(playerPos);

        lastCoord = playerCoord;

        UpdateActiveCells(playerCoord);

        for (int i = 0; i < activeCellCount; i++)
        {
            activeCells[i].MarkActivate();
            activeCells[i].Resolve();
        }
    }

    /// <summary>
    /// Remove any cached objects in the grid, so it can be reused.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < cells.Length; i++)
        {
            cells[i].Reset();
        }
        // lastCoord is left as it was, so Init must run again before UpdatePlayerPosition to
        // rebuild the active set.
        activeCellCount = 0;
    }

    public WorldGridCell GetCellAt(WorldGridCellCoord coord)
    {
        return GetCellAt(coord.r, coord.c);
    }

    public WorldGridCell GetCellAt(int row, int column)
    {
        // No bounds check here; an out-of-range row or column throws or lands on a wrong cell.
        // Coordinates from FromPosition are always in range.
        return cells[ToIndex(row, column)];
    }

    public WorldGridCell GetCellAt(int index)
    {
        return cells[index];
    }

    /// <summary>
    /// Update the position of the grid, this activates or deactivates any cells
    /// if needed.
    /// </summary>
    public void UpdatePlayerPosition(Vector3 pos)
    {
        WorldGridCellCoord playerCoord = FromPosition(pos);

        // Do not update cells that are within the same region.
        if (!WorldGridCellCoord.Equals(playerCoord, lastCoord))
        {

            // Old cells are all marked for deactivation and new ones for activation, then all are
            // resolved together. A cell in both sets gets both flags and Resolve leaves it
            // untouched, so its elements get no off/on callbacks. The buffer holds at most 12 + 12
            // entries.
            cellChangeCount = 0;

            // Deactivate cells that are no longer in reach.
            for (int i = 0; i < activeCellCount; i++)
            {
                activeCells[i].MarkDeactivate();

                // Save them for change resolution later.
                cellChangeBuffer[cellChangeCount++] = activeCells[i];
            }

            UpdateActiveCells(playerCoord);

            // Mark active cells for activation.
            for (int i = 0; i < activeCellCount; i++)
            {
                activeCells[i].MarkActivate();

                cellChangeBuffer[cellChangeCount++] = activeCells[i];
            }

            // Resolve all pending cell changes.
            for (int i = 0; i < cellChangeCount; i++)
            {
                cellChangeBuffer[i].Resolve();
            }
        }

        lastCoord = playerCoord;
    }

    /// <summary>
    /// Update the position of a grid element, this changes its cell based on its new
    /// position.
    /// </summary>
    public void UpdateElementPosition(IWorldGridCellElement element)
    {
        WorldGridCellCoord newCoord = FromPosition(element.GetPosition());
        WorldGridCell newCell = GetCellAt(newCoord.r, newCoord.c);

        WorldGridCell oldCell = element.cell;

        // Assumes the element was already added through AddElement; a null cell here throws.
        if (newCell != oldCell)
        {
            oldCell.RemoveElement(element);
            newCell.AddElement(element);

            // Since an element's active state is always the same as a cell's,
            // it would be best to do this if these two are not equal.
            if (!oldCell.isActive && newCell.isActive)
            {
                element.OnGridCellBecameActive();
            }
            if (oldCell.isActive && !newCell.isActive)
            {
                element.OnGridCellBecameInactive();
            }
        }
    }

    /// <summary>
    /// Adds to whichever cell covers the element's current position; the element's callback
    /// reflects that cell's state right away.
    /// </summary>
    public void AddElement(IWorldGridCellElement element)
    {
        WorldGridCellCoord newCoord = FromPosition(element.GetPosition());
        WorldGridCell newCell = GetCellAt(newCoord.r, newCoord.c);
        newCell.AddElement(element);
    }

    void UpdateAdjacentCells(WorldGridCellCoord coord)
    {
        adjacentCellCount = 0;

        // Offsets falling outside the grid are dropped, so edge cells have fewer neighbours.
        for (int i = 0; i < offsets.Length; i++)
        {

            WorldGridCellCoord newCoord = coord + offsets[i];

            bool inBounds = newCoord.c >= 0 && newCoord.c < this.columns
                            && newCoord.r >= 0 && newCoord.r < this.rows;

            if (inBounds)
            {
                adjacentCells[adjacentCellCount++] = GetCellAt(newCoord);
            }
        }
    }

    void UpdateActiveCells(WorldGridCellCoord coord)
    {
        activeCellCount = 0;

        // Add the cell where the player is at.
        bool inBounds = coord.c >= 0 && coord.c < this.columns
                     && coord.r >= 0 && coord.r < this.rows;
        if (inBounds)
        {
            activeCells[activeCellCount++] = GetCellAt(coord);
        }

        // Add all cells around the player.
        UpdateAdjacentCells(coord);
        // Never exceeds 12 because the centre plus 11 offsets is the most possible.
        for (int i = 0; i < adjacentCellCount; i++)
        {
            activeCells[activeCellCount++] = adjacentCells[i];
        }
    }

    /// <summary>
    /// Get the column, row where something with the given position would be.
    /// </summary>
    WorldGridCellCoord FromPosition(Vector3 pos)
    {
        // Position is clamped into the world before dividing, so points outside map to the nearest
        // edge cell. Example: with 60-unit cells, y = -130 gives row 2. Clamping to size minus one
        // cell keeps the last index at rows-1.
        WorldGridCellCoord coord = new WorldGridCellCoord();
        coord.r = Mathf.FloorToInt(Mathf.Clamp(-pos.y, 0, this.worldHeight - this.cellHeight) / this.cellHeight);
        coord.c = Mathf.FloorToInt(Mathf.Clamp(pos.x, 0, this.worldWidth - this.cellWidth) / this.cellWidth);

        return coord;
    }

    int ToIndex(int row, int column)
    {
        return row * columns + column;
    }

    /// <summary>
    /// Inverse of ToIndex. With 8 columns, index 19 gives row 2, column 3.
    /// </summary>
    WorldGridCellCoord CoordFromIndex(int index)
    {
        WorldGridCellCoord coord = new WorldGridCellCoord
        {
            r = index / columns,
            c = index % columns
        };
        return coord;
    }

    // FOR DEBUGGING PURPOSES ONLY
    public void DrawDebugGrid()
    {
        // Columns
        for (int i = 0; i <= this.columns; i++)
        {
            float x = i * this.cellWidth;
            Debug.DrawLine(new Vector3(x, 0), new Vector3(x, this.rows * -this.cellHeight), Color.white);
        }

        // Rows
        for (int i = 0; i <= this.rows; i++)
        {
            float y = i * this.cellHeight;
            Debug.DrawLine(new Vector3(0, -y), new Vector3(this.columns * this.cellWidth, -y), Color.white);
        }

        // Indicate cells that are active / inactive
        for (int i = 0; i < cells.Length; i++)
        {
            WorldGridCell c = cells[i];


            float x = c.coords.c * this.cellWidth;
            float y = c.coords.r * -this.cellHeight;

            Color col = c.isActive ? Color.green : Color.red;

            // Draw square.
            Debug.DrawLine(new Vector3(x, y), new Vector3(x + this.cellWidth, y), col);
            Debug.DrawLine(new Vector3(x, y), new Vector3(x, y - this.cellHeight), col);

            Debug.DrawLine(
                new Vector3(x + this.cellWidth, y),
                new Vector3(x + this.cellWidth, y - this.cellHeight), col);

            Debug.DrawLine(
                new Vector3(x, y - this.cellHeight),
                new Vector3(x + this.cellWidth, y - this.cellHeight), col);

            // Draw circles to indicate Enemies in the cell.
            foreach (IWorldGridCellElement e in c.elements)
            {
                // Only elements that are Enemy get a circle drawn.
                Enemy enemy = e as Enemy;
                if (enemy != null)
                {
                    DebugExtension.DebugCircle(e.GetPosition(), Vector3.back, col, 0.3f, 0, true);
                }
            }
        }
    }
}
