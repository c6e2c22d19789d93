/// <summary>
/// Another kind of Place, likewise adding no members of its own.
/// </summary>
public class DungeonDaily : Place
{
}
