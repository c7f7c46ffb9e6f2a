// The start (stand-in for the engine's player): starts the server stand-in in-process, points the
// game at it with SUGOROKU_SERVER, registers the scene-set-up hook, loads a scene (default the
// title) and runs frames. Commands on stdin: frames N, tap PATH, input PATH TEXT, scene NAME, dump,
// quit. Without input it runs a few seconds of frames and stops.
using System;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string scene = args.Length > 0 ? args[0] : Scenes.Title;
			// the game's assembly, whose start components the scenes name by class
			System.Reflection.Assembly.Load("Sugoroku");
			using (var server = new GameServer.Server())
			{
				server.Start(0);
				Environment.SetEnvironmentVariable("SUGOROKU_SERVER", server.Url);
				Console.WriteLine("[player] server stand-in at " + server.Url + ", data in " + Application.persistentDataPath);
				Engine.LevelNames.AddRange(Scenes.Names);
				Engine.SceneSetUp = Scenes.SetUp;
				Application.LoadLevel(scene);
				Frames(60);

				bool any = false;
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					any = true;
					if (!Command(line.Trim())) break;
				}
				if (!any) Frames(150);
			}
			return 0;
		}

		/// <summary>Runs n frames, giving the server's answers time to arrive.</summary>
		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Engine.RunFrame();
				Thread.Sleep(2);
			}
		}

		static bool Command(string line)
		{
			if (line.Length == 0) return true;
			string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			switch (parts[0])
			{
				case "quit":
					return false;
				case "frames":
					Frames(parts.Length > 1 ? int.Parse(parts[1]) : 1);
					break;
				case "scene":
					Application.LoadLevel(parts[1]);
					Frames(30);
					break;
				case "tap":
					Tap(line.Substring(4).Trim());
					Frames(30);
					break;
				case "input":
					Input(line.Substring(5).Trim());
					Frames(1);
					break;
				case "dump":
					Console.Write(Dump());
					break;
				default:
					Console.WriteLine("[player] unknown command: " + line);
					break;
			}
			return true;
		}

		/// <summary>A tap as the UI camera gives it: press, release and click, on an object whose
		/// collider takes input.</summary>
		static void Tap(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null)
			{
				Console.WriteLine("[player] no active object at " + path);
				return;
			}
			Collider collider = go.GetComponent<Collider>();
			if (collider != null && !collider.enabled)
			{
				Console.WriteLine("[player] " + path + " takes no input now");
				return;
			}
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>Types TEXT into the input field at PATH; PATH may hold spaces, so the longest
		/// leading part of the line that names an input field is the path.</summary>
		static void Input(string rest)
		{
			for (int i = rest.Length; i > 0; i--)
			{
				if (i < rest.Length && rest[i] != ' ') continue;
				GameObject go = GameObject.Find(rest.Substring(0, i));
				UIInput input = go != null ? go.GetComponent<UIInput>() : null;
				if (input == null) continue;
				input.value = rest.Substring(i).Trim();
				input.Submit();
				return;
			}
			Console.WriteLine("[player] no input field at " + rest);
		}

		/// <summary>The live hierarchy: names, active state, label texts and sprite names.</summary>
		public static string Dump()
		{
			var sb = new StringBuilder();
			sb.AppendLine("[scene " + Application.loadedLevelName + ", frame " + Engine.FrameCount + "]");
			foreach (GameObject go in Engine.RootObjects()) Dump(go.transform, 0, sb);
			return sb.ToString();
		}

		static void Dump(Transform t, int depth, StringBuilder sb)
		{
			sb.Append(' ', depth * 2).Append(t.name);
			if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
			UILabel label = t.GetComponent<UILabel>();
			if (label != null) sb.Append(" label=\"").Append(label.text).Append('"');
			UISprite sprite = t.GetComponent<UISprite>();
			if (sprite != null) sb.Append(" sprite=").Append(sprite.spriteName);
			sb.AppendLine();
			foreach (Transform child in t) Dump(child, depth + 1, sb);
		}
	}
}
