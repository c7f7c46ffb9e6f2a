using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Sugoroku.Tests
{
	/// <summary>A fresh start of the program for one test: an empty scene, its own data folder and,
	/// when asked, the server stand-in in-process with SUGOROKU_SERVER pointing at it.</summary>
	public sealed class EngineWorld : IDisposable
	{
		public readonly string DataPath = Path.Combine(Path.GetTempPath(), "sugoroku-test-" + Guid.NewGuid().ToString("N"));
		public readonly GameServer.Server Server;

		public EngineWorld() : this(false) { }

		public EngineWorld(bool withServer)
		{
			Environment.SetEnvironmentVariable("SUGOROKU_DATA", DataPath);
			Engine.Reset();
			if (withServer)
			{
				Server = new GameServer.Server();
				Server.Start(0);
				Environment.SetEnvironmentVariable("SUGOROKU_SERVER", Server.Url);
			}
		}

		/// <summary>Runs frames until the condition holds; false if it still doesn't after the given
		/// wall-clock seconds (requests to the server finish in the background meanwhile).</summary>
		public bool Pump(Func<bool> until, double seconds = 10)
		{
			var clock = Stopwatch.StartNew();
			while (!until())
			{
				if (clock.Elapsed.TotalSeconds > seconds) return false;
				Engine.RunFrame();
				Thread.Sleep(1);
			}
			return true;
		}

		/// <summary>Ends the program and starts it again on the same data folder.</summary>
		public void Restart()
		{
			Engine.Reset();
		}

		public void Dispose()
		{
			Engine.Reset();
			if (Server != null)
			{
				Server.Dispose();
				Environment.SetEnvironmentVariable("SUGOROKU_SERVER", null);
			}
			Environment.SetEnvironmentVariable("SUGOROKU_DATA", null);
			if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
		}
	}
}
