/// <summary>
/// A Character that adds no members, kept in MonsterManager's battle list.
/// </summary>
public class MonsterCharacter : Character
{
}
