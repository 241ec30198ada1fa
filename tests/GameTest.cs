using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game on a fresh device through the host, as the example does, with the
/// stand-ins printing into Engine.log instead of the console.
/// </summary>
public abstract class GameTest {
	protected GameTest() {
		Engine.Output = null;
		Host.Start(null);
	}

	protected static void Run(params string[] lines) {
		foreach (string line in lines) Host.Execute(line);
	}

	protected static bool Logged(string text) {
		return Engine.log.Any(line => line.Contains(text));
	}

	protected static T Field<T>(string path) {
		return (T)Host.Resolve(path);
	}
}
