// One client of the stand-in: a TCP connection, or an HTTP session kept across POSTs by its session header.
// Replies queue here until the connection writes them (TCP at once, HTTP in the POST's response).
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
	public class Session
	{
		public readonly bool http;
		public readonly string httpId;
		public bool loggedIn;
		public string uid;
		public string authSid;
		public int gsId;
		public bool closing;
		private readonly MemoryStream m_out = new MemoryStream();

		public Session(bool http, string httpId)
		{
			this.http = http;
			this.httpId = httpId;
		}

		public void send(int code, WireWriter body)
		{
			byte[] frame = WireWriter.frame(code, body.toArray());
			lock (m_out)
				m_out.Write(frame, 0, frame.Length);
		}

		/// <summary>Ends the session once the queued replies are written.</summary>
		public void close() { closing = true; }

		public byte[] drain()
		{
			lock (m_out)
			{
				byte[] data = m_out.ToArray();
				m_out.SetLength(0);
				return data;
			}
		}
	}
}
