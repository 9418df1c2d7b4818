// The set-up of the tests that run against the game server stand-in: the server on a free loopback port, the
// game's setting pointed at it and a stored-data folder of the test's own, all undone after the test.
using System;
using System.IO;
using System.Net;
using misaRex;
using UnityEngine;
using util;

namespace Game.Tests
{
	public abstract class ServerTest : IDisposable
	{
		protected internal readonly GameServer.Server m_server = new GameServer.Server();
		protected readonly int m_port;
		protected readonly string m_data = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		private readonly string m_prevData = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");

		protected ServerTest()
		{
			m_port = m_server.open(0);
			Directory.CreateDirectory(m_data);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_data);
			Environment.SetEnvironmentVariable(BootOption.ENV_HOST, IPAddress.Loopback.ToString());
			Environment.SetEnvironmentVariable(BootOption.ENV_PORT, m_port.ToString());
			GameDataSet.m_GameServerURI = null;
		}

		public virtual void Dispose()
		{
			((TJL.ITJL)InstanceManager.getInstance().getInstance(INSTANCEID.TJL))?.cleanup();
			EngineHost.Reset();
			InstanceManager.getInstance().clear();
			m_server.close();
			Environment.SetEnvironmentVariable(BootOption.ENV_PORT, null);
			Environment.SetEnvironmentVariable(BootOption.ENV_HOST, null);
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_prevData);
			if (Directory.Exists(m_data))
				Directory.Delete(m_data, true);
		}
	}
}
