public class MonsterCharacter : Character
{
}
