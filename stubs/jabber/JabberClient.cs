/*
 * Stand-in (replacement) of jabber-net 2.x's JabberClient: an XMPP client that speaks to the
 * server named by Server on port 5222 (directly or through an HTTP CONNECT proxy) over a plain
 * stream, logs in with SASL PLAIN, binds a resource, sends its presence and exchanges chat
 * messages. A background thread does the network work and raises OnMessage; a dropped connection
 * is made again after AutoReconnect seconds. TLS and compression are never used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using jabber.connection;
using jabber.protocol.client;
using jabber.protocol.iq;

namespace jabber.client
{
	public delegate bool RegisterInfoHandler(object sender, Register register);

	public delegate void MessageHandler(object sender, Message msg);

	public class JabberClient : Component
	{
		private const int port = 5222;
		private readonly object writeLock = new object();
		private readonly ManualResetEvent closed = new ManualResetEvent(false);
		private TcpClient tcp;
		private NetworkStream stream;
		private XmlReader reader;
		private volatile bool authenticated;

		/// <summary>
		/// The XMPP domain, which is also the host connected to.
		/// </summary>
		public string Server { get; set; }
		public string User { get; set; }
		public string Password { get; set; }

		// Kept as set: this replacement uses no TLS, SASL mechanism but PLAIN, compression or roster.
		public bool AutoStartTLS { get; set; }
		public bool SSL { get; set; }
		public X509Certificate LocalCertificate { get; set; }
		public bool RequiresSASL { get; set; }
		public bool AutoStartCompression { get; set; }
		public bool AutoRoster { get; set; }
		public event RemoteCertificateValidationCallback OnInvalidCertificate;

		// Raised only for in-band registration, which this replacement does not start.
		public event RegisterInfoHandler OnRegisterInfo;

		/// <summary>
		/// Raised on the network thread for each message that arrives.
		/// </summary>
		public event MessageHandler OnMessage;

		/// <summary>
		/// Seconds to wait before connecting again after the connection drops; 0 or less never does.
		/// </summary>
		public float AutoReconnect { get; set; }
		public bool AutoLogin { get; set; }
		public bool AutoPresence { get; set; }

		public ProxyType Proxy { get; set; }
		public string ProxyHost { get; set; }
		public int ProxyPort { get; set; }

		/// <summary>
		/// True from a successful resource bind until the connection drops.
		/// </summary>
		public bool IsAuthenticated
		{
			get { return authenticated; }
		}

		/// <summary>
		/// Starts connecting in the background and returns at once.
		/// </summary>
		public void Connect()
		{
			Thread thread = new Thread(run);
			thread.IsBackground = true;
			thread.Name = "XMPP " + User + "@" + Server;
			thread.Start();
		}

		/// <summary>
		/// Logs in on the open stream: SASL PLAIN, a new stream, resource bind, session if the
		/// server offers one, then the initial presence when AutoPresence.
		/// </summary>
		public void Login()
		{
			write("<auth xmlns='urn:ietf:params:xml:ns:xmpp-sasl' mechanism='PLAIN'>"
				+ Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + User + "\0" + Password)) + "</auth>");
			if (readElement().LocalName != "success")
				throw new AuthenticationException("The server refused the login of " + User + ".");
			XmlElement features = openStream();
			request("<bind xmlns='urn:ietf:params:xml:ns:xmpp-bind'/>");
			if (features["session", "urn:ietf:params:xml:ns:xmpp-session"] != null)
				request("<session xmlns='urn:ietf:params:xml:ns:xmpp-session'/>");
			authenticated = true;
			if (AutoPresence)
				write("<presence/>");
		}

		public void Message(MessageType type, string to, string body)
		{
			write("<message type='" + type + "' to='" + SecurityElement.Escape(to) + "'><body>"
				+ SecurityElement.Escape(body) + "</body></message>");
		}

		private void run()
		{
			while (true)
			{
				try
				{
					connect();
					if (AutoLogin)
						Login();
					while (true)
						received(readElement());
				}
				catch (AuthenticationException)
				{
					disconnect();
					return;
				}
				catch (Exception)
				{
				}
				disconnect();
				if (AutoReconnect <= 0 || closed.WaitOne((int)(AutoReconnect * 1000)))
					return;
			}
		}

		private void connect()
		{
			bool proxied = Proxy == ProxyType.HTTP;
			TcpClient client = new TcpClient(proxied ? ProxyHost : Server, proxied ? ProxyPort : port);
			lock (writeLock)
			{
				if (closed.WaitOne(0))
				{
					client.Close();
					throw new ObjectDisposedException(GetType().Name);
				}
				tcp = client;
				stream = client.GetStream();
			}
			if (proxied)
			{
				write("CONNECT " + Server + ":" + port + " HTTP/1.0\r\nHost: " + Server + ":" + port + "\r\n\r\n");
				string reply = "";
				while (!reply.EndsWith("\r\n\r\n"))
				{
					int b = stream.ReadByte();
					if (b < 0)
						throw new IOException("The proxy closed the connection.");
					reply += (char)b;
				}
				if (reply.Split(' ')[1] != "200")
					throw new IOException("The proxy refused the connection: " + reply);
			}
			openStream();
		}

		private void disconnect()
		{
			authenticated = false;
			lock (writeLock)
			{
				if (tcp != null)
					tcp.Close();
				tcp = null;
				stream = null;
			}
		}

		/// <summary>
		/// Opens a new XML stream on the connection and returns the server's stream features.
		/// </summary>
		private XmlElement openStream()
		{
			write("<?xml version='1.0'?><stream:stream to='" + SecurityElement.Escape(Server)
				+ "' xmlns='jabber:client' xmlns:stream='http://etherx.jabber.org/streams' version='1.0'>");
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			reader = XmlReader.Create(stream, settings);
			do
			{
				if (!reader.Read())
					throw new IOException("The server closed the connection.");
			}
			while (reader.NodeType != XmlNodeType.Element);
			return readElement();
		}

		/// <summary>
		/// Sends an iq of type set with the given child and waits for its result; other stanzas
		/// that come first are handled as usual.
		/// </summary>
		private void request(string child)
		{
			string id = Guid.NewGuid().ToString("N");
			write("<iq type='set' id='" + id + "'>" + child + "</iq>");
			while (true)
			{
				XmlElement element = readElement();
				if (element.LocalName == "iq" && element.GetAttribute("id") == id)
				{
					if (element.GetAttribute("type") != "result")
						throw new IOException("The server answered: " + element.OuterXml);
					return;
				}
				received(element);
			}
		}

		private void received(XmlElement element)
		{
			if (element.LocalName != "message")
				return;
			Message message = new Message();
			MessageType type;
			message.Type = Enum.TryParse(element.GetAttribute("type"), out type) ? type : MessageType.normal;
			message.From = new JID(element.GetAttribute("from"));
			XmlElement body = element["body", element.NamespaceURI];
			message.Body = body != null ? body.InnerText : null;
			if (OnMessage != null)
				OnMessage(this, message);
		}

		/// <summary>
		/// Reads the next top-level element of the stream (a stanza) without reading past its end,
		/// so that it returns as soon as the element is complete.
		/// </summary>
		private XmlElement readElement()
		{
			XmlDocument document = new XmlDocument();
			Stack<XmlElement> open = new Stack<XmlElement>();
			XmlElement top = null;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						XmlElement element = document.CreateElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
						bool empty = reader.IsEmptyElement;
						while (reader.MoveToNextAttribute())
						{
							if (reader.NamespaceURI != "http://www.w3.org/2000/xmlns/")
								element.SetAttribute(reader.LocalName, reader.NamespaceURI, reader.Value);
						}
						if (top == null)
							top = element;
						else
							open.Peek().AppendChild(element);
						if (!empty)
							open.Push(element);
						else if (open.Count == 0)
							return top;
						break;
					case XmlNodeType.Text:
					case XmlNodeType.CDATA:
					case XmlNodeType.Whitespace:
					case XmlNodeType.SignificantWhitespace:
						if (open.Count > 0)
							open.Peek().AppendChild(document.CreateTextNode(reader.Value));
						break;
					case XmlNodeType.EndElement:
						if (open.Count == 0)
							throw new IOException("The server closed the stream.");
						open.Pop();
						if (open.Count == 0)
							return top;
						break;
				}
			}
			throw new IOException("The server closed the connection.");
		}

		private void write(string xml)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(xml);
			lock (writeLock)
			{
				if (stream == null)
					throw new IOException("Not connected to the chat server.");
				stream.Write(bytes, 0, bytes.Length);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				closed.Set();
				disconnect();
			}
			base.Dispose(disposing);
		}
	}
}
