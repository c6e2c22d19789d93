#define UNITY_EDITOR
using GarbeRio;

// Example of GarbeRio: MeltaTra prints through the engine's Debug only the ids it is told to.
public static class Program
{
	public static void Main()
	{
		MeltaTra.Print("save", "every id is logged while no list is set: {0}", "save");
		MeltaTra.LogNothing();
		MeltaTra.Print("save", "dropped: LogNothing logs no id");
		MeltaTra.AddIdToLog("battle");
		MeltaTra.Print("battle", "round {0} of {1}", 1, 3);
		MeltaTra.PrintWarning("battle", "braces stay as they are without parameters: {hp}");
		MeltaTra.Print("save", "dropped: save is not in the list");
		MeltaTra.PrintError("errors are always logged: {0}", "disk full");
	}
}
