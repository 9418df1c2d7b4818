// The network layer against the game server stand-in: requests written by SendMessage go over the TJL transport
// (TCP or HTTP), and the stand-in's replies come back through RecvMessage to their handlers.
using System;
using System.IO;
using System.Net;
using System.Threading;
using misaRex;
using TJL;
using util;
using Xunit;

namespace Game.Tests
{
	public class NetworkTests : ServerTest
	{
		private readonly GameDataSet m_gds = new GameDataSet();
		private readonly TJLClient m_tjl = new TJLClient();
		private readonly SendMessage m_sm = new SendMessage();
		private readonly RecvMessage m_recv = new RecvMessage();
		private readonly AutoConnect m_ac = new AutoConnect();
		private readonly CharacterListManager m_clm = new CharacterListManager();

		public NetworkTests()
		{
			InstanceManager im = InstanceManager.getInstance();
			im.clear();
			im.setInstance(INSTANCEID.GAMEDATASET, m_gds);
			im.setInstance(INSTANCEID.TJL, m_tjl);
			im.setInstance(INSTANCEID.SENDMESSAGE, m_sm);
			im.setInstance(INSTANCEID.RECV_MESSAGE, m_recv);
			im.setInstance(INSTANCEID.AUTO_CONNECT, m_ac);
			im.setInstance(INSTANCEID.CHARACTER_LIST_MANAGER, m_clm);
			m_tjl.initialize(0x10000, 0x10000, 0x10000);
		}


		// Runs frames (AutoConnect pumps the transport and the dispatcher) until done or 5 s.
		private bool run(Func<bool> done)
		{
			for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end; Thread.Sleep(5))
			{
				m_ac.proceed();
				m_clm.proceed(1f);
				if (done())
				{
					return true;
				}
			}
			return false;
		}

		private void connect()
		{
			m_clm.startAutoConnect("test");
			Assert.True(run(m_ac.isConnected), "login: " + m_ac.getLastErrorState() + " " + m_tjl.getErrMsg());
		}

		[Fact]
		public void CharacterListRoundTrip()
		{
			ServerStateGetter.ServerInfo info = m_gds.getServerStateGetter().getServerInfo(1);
			Assert.Equal(2, m_gds.getServerStateGetter().getServerTotal());
			Assert.Equal("http://" + IPAddress.Loopback + ":" + m_port + "/", info.m_base_uri.ToString());
			GameDataSet.m_GameServerURI = info.m_base_uri;
			m_gds.m_gsId = info.m_connectGsId;
			connect();
			Assert.True(m_gds.isWLFreeMember());
			// the login reply carries the resource list the character select checks and downloads
			Assert.Contains(m_gds.m_loginResourceIdDataSet, r => r.getId().ToString() == "FL000001" && r.getHash().Length == 16);

			m_clm.startDownloadCharacter(false);
			Assert.True(run(() => m_clm.DownloadResult != CharacterListManager.CHARA_DOWNLOAD_RESULT.DOWNLOADING));
			Assert.Equal(CharacterListManager.CHARA_DOWNLOAD_RESULT.OK, m_clm.DownloadResult);
			CharacterListManager.CharaSelData data = m_clm.getDownloadedCharaSelData();
			GameServer.Character expected = m_server.getAccount().characters[0];
			CharacterListManager.CharaSelOne one = data.findCharaSelOne(expected.id);
			Assert.Equal(GameServer.Account.SLOT_MAX, data.m_slotMax);
			Assert.Equal(m_server.getAccount().listHash(), data.m_hash.ToString());
			Assert.Equal(expected.name, one.m_name.ToString());
			Assert.Equal(expected.zoneName, one.m_zoneName.ToString());
			Assert.Equal(expected.zoneId, one.m_zoneId);

			m_clm.changeCharaSelData(data);
			Assert.Equal(m_server.getAccount().characters.Count, m_gds.getMyCharacterNum());
			CharacterListManager.saveStorageCharaSelData(data);
			Assert.Equal(CharacterListManager.CHARA_LOAD_RESULT.OK, m_clm.loadCharacter());
			Assert.Equal(expected.name, m_clm.getLoadedCharaSelData().findCharaSelOne(expected.id).m_name.ToString());
			m_gds.setGameUid(new wrap.String("someone-else"), false);
			Assert.Equal(CharacterListManager.CHARA_LOAD_RESULT.DIFFERENT_ACCOUNT, m_clm.loadCharacter());

			// Logout: the stand-in closes the link and the detached auto-connect lets go.
			Assert.True(m_sm.logoutRequest());
			m_ac.UseConnect = AutoConnect.USE_CONNECT.DETACH;
			Assert.True(run(() => m_ac.UseConnect == AutoConnect.USE_CONNECT.OFF));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void CreateRefusesEmptyOrTakenName(bool http)
		{
			m_gds.m_conChangeFlg = http ? 1 : 2;
			connect();
			Assert.Equal(http ? ITJLState.NET_TYPE.HTTP : ITJLState.NET_TYPE.TCP, m_tjl.getNetType());
			int code = 0, id = 0;
			wrap.String message = null;
			// Read as ModeCharaSel2.recvCharacterCreateResult reads it.
			m_recv.setHandler(PROTOCOL_ID.SV_CHARACTER_CREATE_RESULT, (bytes, size) => {
				BinaryAdapter ba = new BinaryAdapter(bytes, 0, size);
				code = ba.readInt32();
				message = ba.readString();
				id = ba.readInt32();
			});
			string taken = m_server.getAccount().characters[0].name;
			foreach (string name in new[] { "", taken, "Nova" })
			{
				message = null;
				Assert.True(m_sm.clientCharacterCreateRequest(new wrap.String(name), 1, 3, 2, 1, 4));
				Assert.True(run(() => message != null));
				Assert.Equal(name == "" ? -1 : name == taken ? -2 : 0, code);
			}
			GameServer.Character created = m_server.getAccount().find(id);
			Assert.Equal("Nova", created.name);
			Assert.Equal(3, created.classId);
			Assert.Equal(3, m_server.getAccount().characters.Count);
		}

		[Fact]
		public void ServerGoneReachesAutoConnectError()
		{
			m_server.close();
			m_clm.startAutoConnect("test");
			Assert.True(run(m_clm.isAutoConnectError));
			Assert.Equal(AutoConnect.CONNECT_STATE.CONNECT_ERROR, m_ac.getLastErrorState());
			Assert.Equal(ITJLState.ERROR_REASON.CONNECT, m_tjl.getErrorReason());

			// Connected, then the server goes away while the disconnect trap is armed.
			GameServer.Server again = new GameServer.Server();
			Environment.SetEnvironmentVariable(BootOption.ENV_PORT, again.open(0).ToString());
			connect();
			m_ac.setConnectedConnectFailTrapMode(true);
			again.close();
			Assert.True(run(m_ac.isError));
			Assert.Equal(AutoConnect.CONNECT_STATE.DISCONNECTED, m_ac.getLastErrorState());
		}
	}
}
