/*
 * Reads the strings file on the first lookup into one dictionary of keys per section, then answers
 * every later lookup from memory. Get tries the requested section first, then any other section
 * that has the key, and finally returns the key itself, so a missing text shows as its key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Localised text, read from the English strings file shipped with the game ("[Section]" lines, then
/// "key=value" lines).
/// </summary>
public static class Language
{
	const string DefaultSection = "Default";
	static Dictionary<string, Dictionary<string, string>> sections;

	static Dictionary<string, Dictionary<string, string>> Sections
	{
		get
		{
			if (sections == null)
				Load();
			return sections;
		}
	}

	static void Load()
	{
		// Lines before the first header go into the "Default" section.
		sections = new Dictionary<string, Dictionary<string, string>>();
		var current = new Dictionary<string, string>();
		sections[DefaultSection] = current;
		foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "strings.txt")).Select(X => X.Trim()))
		{
			if (line.StartsWith("["))
			{
				current = new Dictionary<string, string>();
				// A repeated header starts a fresh dictionary that replaces the earlier one under
				// that name, and a repeated key keeps its last value.
				sections[line.Trim('[', ']')] = current;
			}
			else if (!line.StartsWith("#") && line.Contains("="))
			{
				// Only the first "=" splits the line, so a value may contain "=", and any spaces
				// around it stay part of the key and the value.
				int split = line.IndexOf('=');
				current[line.Substring(0, split)] = line.Substring(split + 1).Replace("\\n", "\n");
			}
		}
	}

	public static string Get(string key, string section = null)
	{
		Dictionary<string, string> strings;
		string value;
		if (Sections.TryGetValue(section ?? DefaultSection, out strings) && strings.TryGetValue(key, out value))
			return value;
		foreach (var other in Sections.Values)
			if (other.TryGetValue(key, out value))
				return value;
		return key;
	}

	public static string GetWithParams(string key, params object[] parameters)
	{
		return GetWithParams(key, null, parameters);
	}

	/// <summary>
	/// With a known section such as "Interface", that section's text is formatted. With a name that
	/// is not a section, say "Bob", the text found for the key without a section is formatted with
	/// "Bob" as {0}, ahead of the other parameters.
	/// </summary>
	public static string GetWithParams(string key, string section, params object[] parameters)
	{
		// A text in the section's place is the first parameter.
		if (section != null && !Sections.ContainsKey(section))
			return GetWithParams(key, null, new object[] { section }.Concat(parameters).ToArray());
		return string.Format(Get(key, section), parameters);
	}
}
