/// <summary>
/// A kind of Place that adds nothing to what Place holds.
/// </summary>
public class Dungeon : Place
{
}
