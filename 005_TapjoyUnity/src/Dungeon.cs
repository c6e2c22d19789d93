public class Dungeon : Place
{
}
