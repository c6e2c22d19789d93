public class PlayerCharacter : Character
{
	public bool isFemaleCharacter;
	public bool usedItem;
}
