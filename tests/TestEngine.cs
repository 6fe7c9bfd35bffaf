using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Gives each test a fresh engine over a temporary data folder.
public abstract class EngineTest : IDisposable
{
	protected readonly string dataPath;

	protected EngineTest()
	{
		dataPath = Path.Combine(Path.GetTempPath(), "glidertest-" + Guid.NewGuid().ToString("N"));
		Engine.SetPaths(dataPath, Path.Combine(dataPath, "StreamingAssets"), Path.Combine(AppContext.BaseDirectory, "Resources"));
		Engine.Reset();
	}

	// A new session of the game on the same data folder, as after a restart.
	protected void Restart()
	{
		Engine.Reset();
	}

	public void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);
	}
}
