// The host's part: a console program that plays Unity's role for the game. It creates the boot
// GameObject with the game's start component, starts the game server stand-in on this machine, steps frames, turns typed commands into engine
// input and prints what is drawn.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		private const float FRAME = 1f / 30f;
		// real time: each frame starts FRAME seconds after the one before (or at once when late)
		private static readonly Stopwatch s_clock = Stopwatch.StartNew();
		private static double s_nextFrame;

		private static readonly Dictionary<string, KeyCode> s_keys = new Dictionary<string, KeyCode> {
			{ "select", KeyCode.Return }, { "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow },
			{ "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow }, { "back", KeyCode.Escape },
			{ "soft1", KeyCode.F1 }, { "soft2", KeyCode.F2 }, { "henkan", KeyCode.F3 }, { "nonconvert", KeyCode.F4 },
			{ "0", KeyCode.Alpha0 }, { "1", KeyCode.Alpha1 }, { "2", KeyCode.Alpha2 }, { "3", KeyCode.Alpha3 },
			{ "4", KeyCode.Alpha4 }, { "5", KeyCode.Alpha5 }, { "6", KeyCode.Alpha6 }, { "7", KeyCode.Alpha7 },
			{ "8", KeyCode.Alpha8 }, { "9", KeyCode.Alpha9 },
		};

		public static int Main(string[] args)
		{
			int port = GameServer.Server.Start(0);
			Environment.SetEnvironmentVariable(util.BootOption.ENV_HOST, System.Net.IPAddress.Loopback.ToString());
			Environment.SetEnvironmentVariable(util.BootOption.ENV_PORT, port.ToString(CultureInfo.InvariantCulture));
			// the game's virtual screen size, so that tap and screen share one coordinate system
			Screen.SetResolution(800, 480, false);
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<UICamera>();
			// the scene's NGUI root, under which the windows open their prefabs, and the resolution settings that the character preview reads
			new GameObject("UI Root");
			new GameObject("WLResolutionSettings").AddComponent<WLResolutionSettings>();
			GameObject boot = new GameObject("GameMain");
			boot.AddComponent<misaRex.GameMain>();
			Step();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] a = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
				if (a.Length == 0 || a[0].StartsWith("#"))
				{
					continue;
				}
				string rest = a.Length > 1 ? a[1] : "";
				try
				{
					if (!run(a[0], rest))
					{
						break;
					}
				}
				catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
				{
					Console.WriteLine("? " + line);
				}
			}
			return 0;
		}

		private static bool run(string cmd, string rest)
		{
			float[] n = cmd == "key" || cmd == "text" ? null : numbers(rest);
			switch (cmd)
			{
			case "frames":
				for (int i = 0; i < (int)n[0]; i++)
				{
					Step();
				}
				break;
			case "tap":
				touch(n[0], n[1], true);
				touch(n[0], n[1], false);
				break;
			case "drag":
				for (int i = 0; i <= 4; i++)
				{
					touch(n[0] + (n[2] - n[0]) * i / 4, n[1] + (n[3] - n[1]) * i / 4, true);
				}
				touch(n[2], n[3], false);
				break;
			case "key":
				if (!s_keys.TryGetValue(rest.Trim().ToLowerInvariant(), out KeyCode key))
				{
					Console.WriteLine("? key " + rest);
					break;
				}
				EngineHost.SetKey(key, true);
				Step();
				EngineHost.SetKey(key, false);
				Step();
				break;
			case "text":
				EngineHost.SetKeyboardText(rest, true, false);
				Step();
				break;
			case "screen":
				printScreen();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("? " + cmd);
				break;
			}
			return true;
		}

		private static float[] numbers(string rest)
		{
			string[] p = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float[] n = new float[p.Length];
			for (int i = 0; i < p.Length; i++)
			{
				n[i] = float.Parse(p[i], CultureInfo.InvariantCulture);
			}
			return n;
		}

		// x, y: screen position, origin top-left as the screen printout.
		private static void touch(float x, float y, bool down)
		{
			EngineHost.SetMouse(x, Screen.height - y, down);
			Step();
		}

		// One frame at the game's frame rate in real time, as the engine steps it.
		private static void Step()
		{
			double wait = s_nextFrame - s_clock.Elapsed.TotalSeconds;
			if (wait > 0)
			{
				Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			s_nextFrame = Math.Max(s_nextFrame, s_clock.Elapsed.TotalSeconds) + FRAME;
			EngineHost.Step(FRAME);
			// as the engine does, the program ends after the frame in which the game asked to quit
			if (EngineHost.QuitRequested)
			{
				Environment.Exit(0);
			}
		}

		private static void printScreen()
		{
			foreach (DrawCommand c in EngineHost.DrawList)
			{
				Console.WriteLine(c.ToString());
			}
			Console.WriteLine("-- " + EngineHost.DrawList.Count + " drawn");
		}
	}
}
