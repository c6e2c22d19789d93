#define UNITY_EDITOR
using System;
using System.IO;
using GarbeRio;
using Xunit;

public class MeltaTraTests
{
	[Fact]
	public void LogsOnlyTheIdsItIsTold()
	{
		var output = new StringWriter();
		var stdout = Console.Out;
		Console.SetOut(output);
		try
		{
			MeltaTra.LogNothing();
			MeltaTra.Print("save", "dropped");
			MeltaTra.AddIdToLog("battle");
			MeltaTra.Print("battle", "round {0}", 2);
			MeltaTra.PrintWarning("battle", "literal {hp}");
			MeltaTra.Print("save", "still dropped");
			new JalririaBehaviourProbe().Print("battle", "compiled away");
		}
		finally
		{
			Console.SetOut(stdout);
		}
		var text = output.ToString();
		Assert.DoesNotContain("dropped", text);
		Assert.Contains("round 2", text);
		Assert.Contains("literal {hp}", text);
		Assert.DoesNotContain("compiled away", text);
	}

	class JalririaBehaviourProbe : JalririaBehaviour { }
}
