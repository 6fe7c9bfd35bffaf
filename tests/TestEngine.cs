using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Gives each test a fresh engine over a temporary data folder and keeps what the game prints.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath;
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected EngineTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "glidertest-" + Guid.NewGuid().ToString("N"));
		Console.SetOut(output);
		Engine.SetPaths(dataPath, Path.Combine(AppContext.BaseDirectory, "StreamingAssets"), Path.Combine(AppContext.BaseDirectory, "Resources"));
		Engine.Reset();
	}

	// A new session of the game on the same data folder, as after a restart.
	protected void Restart()
	{
		Engine.Reset();
	}

	// Starts the host program on this test's data folder, as `dotnet run --project host -- --data DIR` does.
	protected void StartHost()
	{
		HostGame.Start(dataPath, 0);
	}

	// Runs host commands; returns what the game printed meanwhile.
	protected string Do(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands) HostGame.Execute(command);
		return output.ToString().Substring(start);
	}

	protected void AssertNoErrors()
	{
		string text = output.ToString();
		Assert.DoesNotContain("Exception:", text);
		Assert.DoesNotContain("error: ", text);
	}

	public void Dispose()
	{
		Engine.Reset();
		Console.SetOut(console);
		if (Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);
	}
}
