/*
 * Holds the elements in one grid cell and tracks whether the cell is active. Changes are
 * two-phase: callers mark the cell, then Resolve applies the marks. A cell marked both ways in one
 * pass keeps its state, and its elements get no callbacks.
 */
using System.Collections.Generic;

/// <summary>
/// Simple grid system where part of the world is stored in but not updated based on its
/// distance from the player.
/// </summary>
public class WorldGridCell
{
    bool toBeActivated;
    bool toBeDeactivated;

    List<IWorldGridCellElement> _elements = new List<IWorldGridCellElement>();

    public bool isActive {
        get; private set;
    }

    /// <summary>
    /// Returns the live list, so callers see later additions and removals.
    /// </summary>
    public List<IWorldGridCellElement> elements {
        get { return _elements; }
    }

    public WorldGridCellCoord coords
    {
        get; private set;
    }

    public WorldGridCell(WorldGridCellCoord coords)
    {
        this.coords = coords;
    }

    void Activate()
    {
        if (!isActive)
        {
            isActive = true;
            // Count is read once, so elements added during a callback are not visited in this
            // loop.
            for (int i = 0, count = _elements.Count; i < count; i++)
            {
                _elements[i].OnGridCellBecameActive();
            }
        }
    }

    void Deactivate()
    {
        if (isActive)
        {
            isActive = false;

            for (int i = 0, count = _elements.Count; i < count; i++)
            {
                _elements[i].OnGridCellBecameInactive();
            }
        }
    }

    public void AddElement(IWorldGridCellElement element)
    {
        // The back-reference is set before the callback, so the element already points at this
        // cell when notified.
        element.cell = this;
        _elements.Add(element);

        if (isActive)
        {
            element.OnGridCellBecameActive();
        }
        else
        {
            element.OnGridCellBecameInactive();
        }
    }

    public void RemoveElement(IWorldGridCellElement element)
    {
        _elements.Remove(element);
        // The element is detached without an inactive callback.
        element.cell = null;
    }

    public void RemoveElements()
    {
        for (int i = 0, count = _elements.Count; i < count; i++)
        {
            _elements[i].cell = null;
        }

        _elements.Clear();
    }

    public void MarkActivate()
    {
        toBeActivated = true;
    }

    public void MarkDeactivate()
    {
        toBeDeactivated = true;
    }

    /// <summary>
    /// For example, a cell in range both before and after a player move is marked deactivate and
    /// then activate, so it stays active and its elements get no callbacks.
    /// </summary>
    public void Resolve()
    {
        // Do nothing if we want to deactivate and activate the cell at the same time.
        if (toBeActivated && toBeDeactivated)
        {
            toBeActivated = false;
            toBeDeactivated = false;

            return;
        }

        if (toBeDeactivated)
        {
            Deactivate();
            toBeDeactivated = false;
        }

        if (toBeActivated)
        {
            Activate();
            toBeActivated = false;
        }
    }

    public void Reset()
    {
        // Elements are notified before RemoveElements clears their cell, so it is still set during
        // OnGridCellReset.
        for (int i = 0, count = _elements.Count; i < count; i++)
        {
            _elements[i].OnGridCellReset();
        }

        RemoveElements();

        toBeActivated = false;
        toBeDeactivated = false;
        isActive = false;
    }
}
