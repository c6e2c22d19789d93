public class DungeonDaily : Place
{
}
