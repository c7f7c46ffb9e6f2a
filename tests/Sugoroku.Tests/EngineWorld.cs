using System;
using System.IO;
using UnityEngine;

namespace Sugoroku.Tests
{
	/// <summary>A fresh start of the program for one test: an empty scene and its own data folder.</summary>
	public sealed class EngineWorld : IDisposable
	{
		public readonly string DataPath = Path.Combine(Path.GetTempPath(), "sugoroku-test-" + Guid.NewGuid().ToString("N"));

		public EngineWorld()
		{
			Environment.SetEnvironmentVariable("SUGOROKU_DATA", DataPath);
			Engine.Reset();
		}

		/// <summary>Ends the program and starts it again on the same data folder.</summary>
		public void Restart()
		{
			Engine.Reset();
		}

		public void Dispose()
		{
			Engine.Reset();
			Environment.SetEnvironmentVariable("SUGOROKU_DATA", null);
			if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
		}
	}
}
