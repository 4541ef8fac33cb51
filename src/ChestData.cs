/// <summary>
/// Serializable record pairing a chest type and pool with an integer level.
/// </summary>
[System.Serializable]
public class ChestData
{
    public ChestType type;
    public ChestPool pool;
    public int level;
}
