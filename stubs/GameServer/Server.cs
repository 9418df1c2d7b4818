// A plain stand-in for the game server, written for this project. It listens on a loopback port, reads the client's
// requests in the TJL wire format ([int32 code][int32 body length][body] frames over TCP, or the same frames in HTTP
// POST bodies), keeps one in-memory account and computes each answer from what it was sent. GET /serverlist gives
// the server list. The services add their commands (items, guilds, finder, gacha) with setCommand.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		public delegate void Command(Session session, WireReader request);

		private class World
		{
			public string id, name, hint;
			public int chatMode, worldId, channelId, gsId;
		}

		/// <summary>Players a game server holds; the load shown in the list is its logged-in sessions against this.</summary>
		public const int CAPACITY = 50;
		/// <summary>The information (notice) page: its version, and the hours after which the client shows it again.</summary>
		public const string INFORMATION_VERSION = "20261201";
		public const int INFORMATION_INTERVAL_HOURS = 12;
		public static TextWriter log;
		private static Server s_default;
		private static readonly World[] s_worlds = {
			new World { id = "s01", name = "ワールド1", hint = "自由に会話できます", chatMode = 1, worldId = 1, channelId = 1, gsId = 2 },
			new World { id = "s02", name = "ワールド2", hint = "定型文で会話します", chatMode = 0, worldId = 1, channelId = 2, gsId = 3 },
		};

		private readonly Account m_account = new Account();
		private readonly Dictionary<int, Command> m_commands = new Dictionary<int, Command>();
		private readonly Dictionary<string, Session> m_httpSessions = new Dictionary<string, Session>();
		private readonly List<Session> m_sessions = new List<Session>();
		private readonly List<TcpClient> m_clients = new List<TcpClient>();
		private TcpListener m_listener;

		/// <summary>Starts the shared stand-in on 127.0.0.1 (port 0 = a free port) and returns its port.</summary>
		public static int Start(int port)
		{
			Stop();
			s_default = new Server();
			return s_default.open(port);
		}

		public static void Stop()
		{
			if (s_default != null)
				s_default.close();
			s_default = null;
		}

		public static Server getDefault() { return s_default; }

		public Server()
		{
			setCommand(Protocol.CL_LOGIN_REQUEST, login);
			setCommand(Protocol.CL_CHARACTER_LIST_REQUEST, (s, r) => s.send(Protocol.SV_CHARACTER_LIST_NOTIFY, listBody()));
			setCommand(Protocol.CL_CHARACTER_LIST_REQUEST2, (s, r) => { r.readBool(); s.send(Protocol.SV_CHARACTER_LIST_NOTIFY2, listBody()); });
			setCommand(Protocol.CL_CHARACTER_CREATE_REQUEST, create);
			setCommand(Protocol.CL_CHARACTER_DELETE_REQUEST, delete);
			setCommand(Protocol.CL_CHARACTER_SELECT_REQUEST, select);
			setCommand(Protocol.CL_CHARACTER_CHANGE_NAME_REQUEST, rename);
			setCommand(Protocol.CL_LOGOUTREQUEST_NOTIFY, (s, r) => s.close());
			setCommand(Protocol.CL_ACCOUNT_ACTION_NOTIFY, accountAction);
			ItemService.register(this);
			GameMainCommands.register(this);
			GachaService.register(this);
			GuildFinderService.register(this);
			ShopService.register(this);
		}

		public Account getAccount() { return m_account; }

		public Command getCommand(int code)
		{
			lock (m_account)
				return m_commands.TryGetValue(code, out Command cmd) ? cmd : null;
		}

		public int getPort() { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }

		/// <summary>The hook for later commands: code is the CL_* request, cmd answers with session.send.</summary>
		public void setCommand(int code, Command cmd)
		{
			lock (m_account)
				m_commands[code] = cmd;
		}

		public int open(int port)
		{
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_listener.Start();
			Thread t = new Thread(acceptLoop) { IsBackground = true, Name = "GameServer" };
			t.Start();
			return getPort();
		}

		/// <summary>Stops listening and drops every connection (the client sees the server gone).</summary>
		public void close()
		{
			m_listener.Stop();
			lock (m_clients)
			{
				foreach (TcpClient c in m_clients)
					c.Close();
				m_clients.Clear();
			}
		}

		private void acceptLoop()
		{
			try
			{
				while (true)
				{
					TcpClient client = m_listener.AcceptTcpClient();
					lock (m_clients)
						m_clients.Add(client);
					new Thread(() => serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
			}
		}

		private void serve(TcpClient client)
		{
			Session tcp = null;
			try
			{
				NetworkStream stream = client.GetStream();
				byte[] head = new byte[8];
				if (!readFully(stream, head, 0, 4))
					return;
				string start = Encoding.ASCII.GetString(head, 0, 4);
				if (start == "GET " || start == "POST")
				{
					serveHttp(stream, start);
					return;
				}
				tcp = new Session(false, null);
				while (readFully(stream, head, 4, 4))
				{
					WireReader frame = new WireReader(head);
					int code = frame.readInt32();
					byte[] body = new byte[frame.readInt32()];
					if (!readFully(stream, body, 0, body.Length))
						break;
					handle(tcp, code, body);
					byte[] reply = tcp.drain();
					stream.Write(reply, 0, reply.Length);
					if (tcp.closing || !readFully(stream, head, 0, 4))
						break;
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			finally
			{
				if (tcp != null)
					lock (m_account)
						m_sessions.Remove(tcp);
				lock (m_clients)
					m_clients.Remove(client);
				client.Close();
			}
		}

		private static bool readFully(Stream stream, byte[] buf, int off, int len)
		{
			while (len > 0)
			{
				int n = stream.Read(buf, off, len);
				if (n <= 0)
					return false;
				off += n;
				len -= n;
			}
			return true;
		}

		/// <summary>One request per connection: GET /serverlist, or a POST whose body holds TJL frames.</summary>
		private void serveHttp(NetworkStream stream, string start)
		{
			List<byte> raw = new List<byte>(Encoding.ASCII.GetBytes(start));
			while (raw.Count < 4 || raw[raw.Count - 4] != '\r' || raw[raw.Count - 3] != '\n' || raw[raw.Count - 2] != '\r' || raw[raw.Count - 1] != '\n')
			{
				int b = stream.ReadByte();
				if (b < 0)
					return;
				raw.Add((byte)b);
			}
			string[] lines = Encoding.UTF8.GetString(raw.ToArray()).Split("\r\n");
			Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string line in lines)
			{
				int colon = line.IndexOf(':');
				if (colon > 0)
					headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
			}
			string path = lines[0].Split(' ')[1];
			string value;
			// The body's size comes only from the Content-Length header, and a missing header
			// gives an empty body; a chunked body, which HTTP/1.1 lets a client send instead, is
			// not decoded here.
			byte[] body = new byte[headers.TryGetValue("Content-Length", out value) ? int.Parse(value) : 0];
			if (!readFully(stream, body, 0, body.Length))
				return;
			string host = headers.TryGetValue("Host", out value) ? value : IPAddress.Loopback + ":" + getPort();
			List<string> extra = new List<string>();
			byte[] reply;
			string status = "200 OK";
			if (start == "GET " && path.TrimEnd('/') == "/serverlist")
				reply = serverList(host);
			else if (start == "POST")
				reply = httpFrames(headers.TryGetValue("X-TJL-Session", out value) ? value : null, body, extra);
			else
			{
				status = "404 Not Found";
				reply = start == "GET " ? ResourceService.get(path, ref status) : new byte[0];
			}
			StringBuilder sb = new StringBuilder("HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\n");
			// Only one request is read on each connection, and each reply says Connection: close,
			// whereas HTTP/1.1 keeps a connection open for further requests by default.
			sb.Append("Content-Length: " + reply.Length + "\r\nConnection: close\r\n");
			foreach (string h in extra)
				sb.Append(h + "\r\n");
			byte[] head = Encoding.ASCII.GetBytes(sb.Append("\r\n").ToString());
			stream.Write(head, 0, head.Length);
			stream.Write(reply, 0, reply.Length);
		}

		private byte[] httpFrames(string id, byte[] body, List<string> headers)
		{
			Session s;
			lock (m_httpSessions)
			{
				if (id == null || !m_httpSessions.TryGetValue(id, out s))
				{
					s = new Session(true, Guid.NewGuid().ToString("N"));
					m_httpSessions[s.httpId] = s;
				}
			}
			WireReader r = new WireReader(body);
			while (r.left() >= 8)
			{
				int code = r.readInt32();
				handle(s, code, r.readBytes(r.readInt32()));
			}
			headers.Add("X-TJL-Session: " + s.httpId);
			if (s.closing)
			{
				headers.Add("X-TJL-Close: 1");
				lock (m_httpSessions)
					m_httpSessions.Remove(s.httpId);
				lock (m_account)
					m_sessions.Remove(s);
			}
			return s.drain();
		}

		private void handle(Session s, int code, byte[] body)
		{
			lock (m_account)
			{
				Command cmd;
				if (!s.loggedIn && code != Protocol.CL_LOGIN_REQUEST)
					log?.WriteLine("[server] 0x" + code.ToString("X8") + " before login, ignored");
				else if (!m_commands.TryGetValue(code, out cmd))
					log?.WriteLine("[server] 0x" + code.ToString("X8") + " has no command");
				else
				{
					try
					{
						cmd(s, new WireReader(body));
					}
					catch (FormatException e)
					{
						log?.WriteLine("[server] 0x" + code.ToString("X8") + " bad request: " + e.Message);
					}
				}
			}
		}

		/// <summary>The list's addresses are the host the client asked (its Host header); load counts the logged-in sessions.</summary>
		private byte[] serverList(string host)
		{
			WireWriter w = new WireWriter().writeInt32(s_worlds.Length);
			lock (m_account)
				foreach (World world in s_worlds)
				{
					int ppct = Math.Min(100, m_sessions.FindAll(s => s.gsId == world.gsId).Count * 100 / CAPACITY);
					w.writeString(world.id).writeString(world.name).writeString("http://" + host + "/").writeString(world.hint);
					w.writeInt32(world.chatMode).writeInt32(ppct).writeInt32(ppct >= 90 ? 2 : ppct >= 70 ? 1 : 0);
					w.writeInt32(world.worldId).writeInt32(world.channelId).writeInt32(world.gsId).writeInt32(0).writeBool(ppct >= 100);
				}
			return w.toArray();
		}

		private WireWriter listBody()
		{
			return new WireWriter().writeBytes(m_account.listBody());
		}

		/// <summary>Login: the connect arguments (14 strings, then platform type, world, channel, gs). An empty uid is refused.
		/// The answer ends with the information page: its URL for this uid on this server, its version and interval.</summary>
		private void login(Session s, WireReader r)
		{
			string[] text = new string[14];
			for (int i = 0; i < text.Length; i++)
				text[i] = r.readString();
			r.readInt32();
			r.readInt32();
			r.readInt32();
			int gsId = r.readInt32();
			WireWriter w = new WireWriter();
			if (text[2].Length == 0)
			{
				w.writeInt32(-1).writeString("アカウントを確認できません").writeString("").writeInt32(0).writeInt32(0);
				s.send(Protocol.SV_LOGIN_REQUEST_RESULT_OK, w);
				s.close();
				return;
			}
			s.loggedIn = true;
			s.uid = text[2];
			s.gsId = gsId;
			s.authSid = text[1].Length > 0 ? text[1] : Guid.NewGuid().ToString("N");
			if (!m_sessions.Contains(s))
				m_sessions.Add(s);
			w.writeInt32(0).writeString("").writeString(s.authSid).writeInt32(m_account.getCourseFlags()).writeInt32(0).writeBytes(ResourceService.loginResourceList());
			w.writeString("http://" + IPAddress.Loopback + ":" + getPort() + "/information?uid=" + Uri.EscapeDataString(s.uid));
			w.writeString(INFORMATION_VERSION).writeInt32(INFORMATION_INTERVAL_HOURS);
			s.send(Protocol.SV_LOGIN_REQUEST_RESULT_OK, w);
		}

		private static string checkName(string name, Account account, Character self)
		{
			if (name.Trim().Length == 0)
				return "名前を入力してください";
			if (self != null && self.name == name)
				return "今と同じ名前です";
			return account.isNameTaken(name) ? "この名前は既に使われています" : null;
		}

		/// <summary>Create: name, sex, class, face, hair type, hair colour. Empty -1, taken -2, no free slot -4.</summary>
		private void create(Session s, WireReader r)
		{
			string name = r.readString();
			int sex = r.readInt32(), classId = r.readInt32(), face = r.readInt32(), hairType = r.readInt32(), hairColor = r.readInt32();
			string error = checkName(name, m_account, null);
			WireWriter w = new WireWriter();
			if (error != null)
				w.writeInt32(name.Trim().Length == 0 ? -1 : -2).writeString(error).writeInt32(-1);
			else if (m_account.characters.Count >= Account.SLOT_MAX)
				w.writeInt32(-4).writeString("これ以上キャラクターを作れません").writeInt32(-1);
			else
			{
				Character c = m_account.addCharacter(name, sex, classId, face, hairType, hairColor, s.gsId);
				w.writeInt32(0).writeString("「" + name + "」を作成しました").writeInt32(c.id);
			}
			s.send(Protocol.SV_CHARACTER_CREATE_RESULT, w);
		}

		private void delete(Session s, WireReader r)
		{
			int id = r.readInt32();
			Character c = m_account.find(id);
			WireWriter w = new WireWriter();
			if (c == null)
				w.writeInt32(-1).writeString("キャラクターが見つかりません").writeInt32(-1);
			else
			{
				m_account.characters.Remove(c);
				if (m_account.lastPlayedCharacterId == id)
					m_account.lastPlayedCharacterId = -1;
				w.writeInt32(0).writeString("「" + c.name + "」を削除しました").writeInt32(id);
			}
			s.send(Protocol.SV_CHARACTER_DELETE_RESULT, w);
		}

		/// <summary>Select: id, challenge map, extended reply, zone-login retry. Code 1 = the character is on this connection's gs.</summary>
		private void select(Session s, WireReader r)
		{
			int id = r.readInt32();
			bool challenge = r.readBool(), extended = r.readBool();
			r.readBool();
			Character c = m_account.find(id);
			WireWriter w = new WireWriter();
			if (c == null || c.needChangeName != 0)
			{
				w.writeInt32(c == null ? -1 : c.needChangeName == 2 ? -6 : -3);
				w.writeString(c == null ? "キャラクターが見つかりません" : "名前の変更が必要です").writeInt32(c == null ? -1 : id);
				w.writeInt32(0).writeInt32(0).writeInt32(0).writeString("");
			}
			else
			{
				m_account.lastPlayedCharacterId = id;
				m_account.lastPlayChallengeMapMode = challenge;
				c.isChallengeMap |= challenge;
				int gs = challenge ? c.gsIdCM : c.gsId;
				w.writeInt32(gs == s.gsId ? 1 : 0).writeString("").writeInt32(id).writeInt32(gs).writeInt32(0);
				w.writeInt32(challenge ? c.zoneIdCM : c.zoneId).writeString(challenge ? c.zoneNameCM : c.zoneName);
				if (extended)
					w.writeBool(challenge).writeInt32(challenge ? c.zoneImageIdCM : c.zoneImageId).writeString8(m_account.listHash());
			}
			s.send(Protocol.SV_CHARACTER_SELECT_RESULT, w);
		}

		/// <summary>Rename: id, new name. Unknown, empty or unchanged -1, taken -2.</summary>
		private void rename(Session s, WireReader r)
		{
			int id = r.readInt32();
			string name = r.readString();
			Character c = m_account.find(id);
			string error = c == null ? "キャラクターが見つかりません" : checkName(name, m_account, c);
			WireWriter w = new WireWriter();
			if (error != null)
				w.writeInt32(c != null && m_account.isNameTaken(name) && c.name != name ? -2 : -1).writeString(error).writeInt32(id);
			else
			{
				c.oldName = c.name;
				c.name = name;
				c.needChangeName = 0;
				w.writeInt32(0).writeString("「" + name + "」に変更しました").writeInt32(id);
			}
			s.send(Protocol.SV_CHARACTER_CHANGE_NAME_RESULT, w);
		}

		private void accountAction(Session s, WireReader r)
		{
			Account.Action a = new Account.Action();
			a.type = r.readInt32();
			a.characterId = r.readInt32();
			a.name = r.readString();
			a.param2 = r.readInt32();
			a.param3 = r.readInt32();
			a.param4 = r.readInt32();
			a.paramS1 = r.readString();
			a.memo = r.readString();
			m_account.actions.Add(a);
		}
	}
}
