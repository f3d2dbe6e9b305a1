/*
 * Checks the debug script that lists the distinct characters of a text: it runs the script with
 * console output captured, then compares its symbols and its log with the text's own distinct
 * characters.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FindAllCharactersTest
{
	[Fact]
	public void ExecuteListsTheTableCharactersOnce()
	{
		Play.start("splash");
		FindAllCharactersDebugScript script = Engine.Find("FindAllCharacters").GetComponent<FindAllCharactersDebugScript>();
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			script.findAllCharacters();
		}
		finally
		{
			// Restored in finally, so a throwing call still gives the console back to the test
			// runner.
			Console.SetOut(console);
		}
		string t = script.text.text;
		Assert.Equal(t.Distinct(), script.symbols);
		Assert.StartsWith("Text length " + t.Length, log.ToString());
		Assert.Contains("|" + new string(t.Distinct().ToArray()) + "|", log.ToString());
	}
}
