/// <summary>
/// A behaviour tree node; Update ticks it and its children once and gives their status.
/// </summary>
public interface IBTNode
{
	BTStatus Update(BTState state);
}
