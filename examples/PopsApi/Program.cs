using System;
using System.Collections.Generic;
using System.IO;
using PopsApi;

// Example of PopsApi: an account, a legal document and a telemetry event through the native stand-in.
public static class Program
{
	public static void Main()
	{
		// A fresh folder for the stand-in's accounts file (it uses GAME_DATA_PATH, else the current folder).
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("PopsApiExample").FullName);
		var pops = new PopsApiWrapper("Example", "1.0", logFunction: line => Console.WriteLine("log: " + line));
		Console.WriteLine("created: " + pops.EndAccountCreate(Wait(pops.BeginAccountCreate("player@example.com", "secret"))));
		Console.WriteLine("logged in: " + pops.EndAccountLogin(Wait(pops.BeginAccountLogin("player@example.com", "secret"))));
		Console.WriteLine("guid: " + pops.AccountGuidRetrieve());
		Console.WriteLine("token: " + pops.AuthTokenRetrieve());
		var doc = pops.EndFetchLegalDocument(Wait(pops.BeginFetchLegalDocument("en", "pc", "privacy", null)));
		Console.WriteLine("document: " + doc.url + ", version " + doc.version + ": " + doc.raw);
		pops.SendTelemetry("tutorial_done", new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("step", "3") });
		pops.Dispose();
	}

	// The wrapper's timer pumps the native results; this waits for one.
	static IAsyncResult Wait(IAsyncResult result)
	{
		result.AsyncWaitHandle.WaitOne();
		return result;
	}
}
