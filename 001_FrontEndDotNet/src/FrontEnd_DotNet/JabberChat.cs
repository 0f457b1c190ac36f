/*
 * Wraps a jabber-net client that logs in to a chat server, optionally through an HTTP proxy, and
 * exchanges one-to-one chat messages. The constructor sets up the client and hooks its
 * certificate, registration and message events before it connects, so every handler is in place
 * before the first event arrives. Both outgoing and incoming chat text go to the shared
 * ChatWindowHandler, which is given this object when it is created.
 */
using System;
using System.Net.Security;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using jabber;
using jabber.client;
using jabber.connection;
using jabber.protocol.iq;
using jabber.protocol.client;

namespace FrontEnd_DotNet
{
    public class JabberChat : IDisposable
    {
        private JabberClient client;
		public Form form;
		private ChatWindowHandler chatWindowHandler;

		public JabberChat(System.Windows.Forms.Form form, string username, string password, string server, string httpProxyAddress, int httpProxyPort)
		{
			this.form = form;
			chatWindowHandler = new ChatWindowHandler(this);

            client = new JabberClient();
			client.Server = server;
			client.User = username;
			client.Password = password;

			client.OnInvalidCertificate += new RemoteCertificateValidationCallback(this.invalidCertHandler);

			// OpenFire messed up SASL.  Use regular authentication for now.
			client.AutoStartTLS = true;
			client.SSL = false;
			client.LocalCertificate = null;
			client.RequiresSASL = false;

			client.OnRegisterInfo += new RegisterInfoHandler(this.client_OnRegisterInfo);
			client.OnMessage += new MessageHandler(this.client_OnMessage);

			client.AutoStartCompression = false;
			client.AutoReconnect = 30; // automatically reconnect if the connection is dropped
			client.AutoLogin = true;
			client.AutoPresence = true;
			client.AutoRoster = false;

			// make the connection
			if (httpProxyAddress != null)
			{
				// A null address connects directly. Otherwise the HTTP proxy settings are set
				// before Connect so that they apply to this connection.
				client.Proxy = ProxyType.HTTP;
				client.ProxyHost = httpProxyAddress;
				client.ProxyPort = httpProxyPort;
			}
			client.Connect();
		}

		public string GetUsername()
		{
			return client.User;
		}


		public string GetPassword()
		{
			return client.Password;
		}

		/// <summary>
		/// Returns true, which accepts the server certificate, only when validation reported no
		/// policy errors. Any error rejects the certificate.
		/// </summary>
		public bool invalidCertHandler(Object sender,
			X509Certificate certificate,
			X509Chain chain,
			System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
		}


		public void StartChat(string buddy)
		{
			chatWindowHandler.startChat(buddy);
		}


		public void SendChatMessage(string buddy, string message)
		{
			// Sending needs a completed login. Without one, the user is told, and the message
			// reaches neither the chat window nor the server.
			if (!client.IsAuthenticated)
			{
				MessageBox.Show("You are not currently connected to the chat server. Please try again later.");
				return;
			}

			// The chat window records the message before the send is attempted.
			chatWindowHandler.chatSent(buddy, message);

			try 
			{
				// For buddy "alice" and server "srv", the JID is "alice@srv".
				System.String jid = buddy + "@" + client.Server; // build the jid from the buddy and the server
				client.Message(MessageType.chat, jid, message);
			}
			catch (Exception)
			{
				MessageBox.Show("The message could not be sent! Please contact support.");
			}
		}


		private bool client_OnRegisterInfo(object sender, Register reg)
		{
			// Answers the registration-info event by logging in and returning true.
			client.Login();
			return true;
		}


		private void client_OnMessage(object sender, jabber.protocol.client.Message message)
		{
			// Only chat-type messages reach the windows; all other types are dropped.
			if (message.Type != MessageType.chat)
			{
				return;
			}


			String messageText = message.Body;

			// From.User is the sender's local part, which matches the buddy name that
			// SendChatMessage uses.
			chatWindowHandler.chatReceived(message.From.User, messageText);
		}



		protected virtual void Dispose(bool disposing)
		{
			// The client is disposed only when Dispose is called explicitly, not on a finalizer
			// path.
			if (disposing)
			{
				if (client != null)
					client.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
