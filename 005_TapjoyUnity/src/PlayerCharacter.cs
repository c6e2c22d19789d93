public class PlayerCharacter : Character
{
	public bool isFemaleCharacter;
	public CharacterRace characterRace;
	public bool usedItem;
}
