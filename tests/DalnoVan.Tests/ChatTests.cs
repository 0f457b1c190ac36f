/*
 * Chat through JabberChat and its chat windows against a Prosody server started for the run by
 * scripts/prosody.sh, with the accounts alice and bob.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FrontEnd_DotNet;
using jabber.client;
using Xunit;

namespace DalnoVan.Tests
{
	public class ProsodyServer : IDisposable
	{
		private readonly string folder = Helpers.NewFolder();

		public ProsodyServer()
		{
			Assert.Equal(0, script(folder + " alice:alice-secret bob:bob-secret"));
		}

		public void Dispose()
		{
			script("stop " + folder);
		}

		private static int script(string arguments)
		{
			Process process = Helpers.Run("bash", Path.Combine(Helpers.RepositoryFolder, "scripts", "prosody.sh") + " " + arguments, Helpers.RepositoryFolder, null);
			process.WaitForExit();
			return process.ExitCode;
		}
	}

	public class ChatTests : IClassFixture<ProsodyServer>
	{
		[Fact]
		public void AMessageReachesTheBuddysWindowAndTheAnswerComesBack()
		{
			JabberChat alice = connect("alice", "alice-secret");
			JabberChat bob = connect("bob", "bob-secret");
			Assert.True(Helpers.WaitFor(() => loggedIn(alice) && loggedIn(bob), 20));

			Ui.Run(() => alice.StartChat("bob"));
			send(alice, "bob", "hello");
			Assert.True(Helpers.WaitFor(() => transcript(bob, "alice") == "alice: hello\n", 10));
			Assert.Equal("alice: hello\n", transcript(alice, "bob"));

			send(bob, "alice", "hi alice");
			Assert.True(Helpers.WaitFor(() => transcript(alice, "bob") == "alice: hello\nbob: hi alice\n", 10));
			close(alice);
			close(bob);
		}

		[Fact]
		public void SendingWhileNotLoggedInSaysSo()
		{
			JabberChat alice = connect("alice", "wrong");
			Ui.Pump(2000);
			Assert.False(loggedIn(alice));

			Ui.Answer("OK");
			Ui.Run(() => alice.SendChatMessage("bob", "hello"));
			Assert.Contains("You are not currently connected to the chat server", string.Join("\n", Ui.Shown));
			close(alice);
		}

		private static JabberChat connect(string user, string password)
		{
			return Ui.Run(() =>
			{
				Form form = new Form();
				IntPtr handle = form.Handle;
				return new JabberChat(form, user, password, "localhost", null, 0);
			});
		}

		private static bool loggedIn(JabberChat chat)
		{
			FieldInfo client = typeof(JabberChat).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance);
			return ((JabberClient)client.GetValue(chat)).IsAuthenticated;
		}

		private static Form window(JabberChat chat, string buddy)
		{
			foreach (Form owned in chat.form.OwnedForms)
			{
				if (owned.Text == "Chat with " + buddy && !owned.IsDisposed)
					return owned;
			}
			return null;
		}

		private static string transcript(JabberChat chat, string buddy)
		{
			return Ui.Run(() => window(chat, buddy) == null ? null : window(chat, buddy).Controls["transcriptTextBox"].Text.Replace("\r", ""));
		}

		private static void send(JabberChat chat, string buddy, string text)
		{
			Ui.Run(() =>
			{
				Form form = window(chat, buddy);
				form.Controls["messageTextBox"].Text = text;
				((Button)form.Controls["sendButton"]).PerformClick();
				Assert.Equal("", form.Controls["messageTextBox"].Text);
			});
		}

		private static void close(JabberChat chat)
		{
			Ui.Run(() =>
			{
				chat.Dispose();
				chat.form.Dispose();
			});
		}
	}
}
