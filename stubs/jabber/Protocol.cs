/*
 * Stand-in (replacement) of jabber-net 2.x: the address, message and option types that the chat
 * code names. JabberClient.cs fills them from the XMPP stream.
 */
namespace jabber
{
	/// <summary>
	/// An XMPP address, user@server/resource; User is null for an address with no user part.
	/// </summary>
	public class JID
	{
		public JID(string jid)
		{
			int at = jid.IndexOf('@');
			if (at >= 0)
				User = jid.Substring(0, at);
		}

		public string User { get; private set; }
	}
}

namespace jabber.connection
{
	public enum ProxyType
	{
		None,
		/// <summary>
		/// An HTTP proxy that opens the connection with CONNECT.
		/// </summary>
		HTTP
	}
}

namespace jabber.protocol.client
{
	public enum MessageType
	{
		normal,
		error,
		chat,
		groupchat,
		headline
	}

	public class Message
	{
		public MessageType Type { get; internal set; }
		public JID From { get; internal set; }
		/// <summary>
		/// The text of the body element, or null when the message has none.
		/// </summary>
		public string Body { get; internal set; }
	}
}

namespace jabber.protocol.iq
{
	/// <summary>
	/// The in-band registration form (jabber:iq:register); this replacement never fills one.
	/// </summary>
	public class Register
	{
	}
}
