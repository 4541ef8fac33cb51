/// <summary>
/// Marks a struct or class that can be published on the game stream (Game.gameStream). Subscribers
/// ask for one exact event type through EventsOfType.
/// </summary>
public interface IGameStreamEvent
{
}
