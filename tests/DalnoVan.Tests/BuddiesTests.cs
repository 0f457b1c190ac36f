/*
 * Tests the Buddies page and the home page's strip of buddies on a running client. It reaches
 * private controls and handlers through Helpers and runs each touch of a control on the UI thread
 * through Ui.Run. Each test calls start, which prepares the client, sets the chat credentials when
 * given, runs the form and opens the Buddies page; Dispose stops the client. Context-menu commands
 * go through open and then click. open refreshes the view, selects tiles by their tags and raises
 * the menu's popup handler, which sets the items' text and enabled state for that selection.
 * ProsodyServer starts a local chat server through a shell script for the test where two accounts
 * sign in and exchange messages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FrontEnd_DotNet;
using jabber.client;
using SafetyNet;
using Xunit;

namespace DalnoVan.Tests
{
	/// <summary>
	/// A Prosody server started for a test by scripts/prosody.sh, with the accounts alice and bob.
	/// </summary>
	public class ProsodyServer : IDisposable
	{
		/// <summary>
		/// Working folder for this server, passed to both the start and stop runs of the script.
		/// </summary>
		private readonly string folder = Helpers.NewFolder();

		public ProsodyServer()
		{
			// The script gets the folder and the account:password pairs. A nonzero exit code fails
			// the constructor and so the test.
			Assert.Equal(0, script(folder + " alice:alice-secret bob:bob-secret"));
		}

		public void Dispose()
		{
			// The stop run's exit code is not checked.
			script("stop " + folder);
		}

		private static int script(string arguments)
		{
			// Runs the script with bash from the repository folder and blocks until it exits.
			Process process = Helpers.Run("bash", Path.Combine(Helpers.RepositoryFolder, "scripts", "prosody.sh") + " " + arguments, Helpers.RepositoryFolder, null);
			process.WaitForExit();
			return process.ExitCode;
		}
	}

	/// <summary>
	/// The Buddies page and the home page's strip of buddies, from the client's start: tiles, the
	/// context menu's commands on locations and buddies, and chat.
	/// </summary>
	public class BuddiesTests : IDisposable
	{
		private MainForm form;
		private BuddyView view;
		private ListView list;

		private Engine engine
		{
			get { return Client.Form.actor; }
		}

		/// <summary>
		/// Starts the client on its Buddies page, with the account's password changed when given.
		/// </summary>
		private void start(string chatPassword = null)
		{
			// The credentials are set between Prepare and Run, so they are in place before the
			// form is built.
			Client.Prepare(true);
			if (chatPassword != null)
				Engine.Instance.SetCredentials(Client.User, chatPassword);
			form = Client.Run();
			view = Helpers.Get<BuddyView>(form, "buddyView");
			list = Helpers.Get<ListView>(view, "listView");
			Ui.Run(() => Helpers.Get<TabControl>(form, "pages").SelectedTab = Helpers.Get<TabPage>(form, "buddiesPage"));
		}

		public void Dispose()
		{
			Client.Stop();
		}

		private List<string> tiles()
		{
			// Tile texts in display order, read on the UI thread.
			return Ui.Run(() => list.Items.Cast<ListViewItem>().Select(item => item.Text).ToList());
		}

		/// <summary>
		/// Matches on Tag: a local location's tile is tagged with its folder and a buddy's with its
		/// id. Returns null when none matches. It doesn't go through Ui.Run, so callers run it on
		/// the UI thread.
		/// </summary>
		private ListViewItem tile(string tag)
		{
			return list.Items.Cast<ListViewItem>().FirstOrDefault(item => (string)item.Tag == tag);
		}

		/// <summary>
		/// Selects the tiles with those tags, as a user's clicks do, and opens the context menu.
		/// </summary>
		private void open(params string[] tags)
		{
			Ui.Run(() =>
			{
				// Updating first fills the list from the engine's current locations, so tiles
				// added just before are there to select.
				view.update();
				list.Focus();
				foreach (ListViewItem item in list.Items)
					item.Selected = Array.IndexOf(tags, (string)item.Tag) >= 0;
				Helpers.Call(view, "buddyListViewContextMenu_popup", null, null);
			});
		}

		private MenuItem command(string name)
		{
			return Helpers.Get<MenuItem>(view, name);
		}

		private void click(string name)
		{
			Ui.Run(() => command(name).PerformClick());
		}

		private LocationInfo location(string id)
		{
			// Null when the engine has no location with that id.
			return engine.Locations().Find(l => l.Id == id);
		}

		[Fact]
		public void EachLocationIsATileWithItsAvatarStateAndSpaceAndTheDebugViewAddsColumns()
		{
			start();
			string stick = Helpers.NewFolder();
			Assert.Null(engine.AddLocalLocation(stick, "Stick", 42, true));
			Assert.Null(engine.AddBuddy("bob", "Bob", 3));
			engine.Permit("carol");
			// Locations appear asynchronously, so this waits for all three tiles.
			Assert.True(Helpers.WaitFor(() => tiles().Count == 3, 10));
			// The order is the local location, the buddy, then the permitted incoming-only
			// account, which shows its id as its name.
			Assert.Equal(new[] { "Stick", "Bob", "carol" }, tiles());
			BuddyIconList icons = BuddyIconList.Instance;
			Func<string, int, string> cell = (tag, column) => tile(tag).SubItems[column].Text;
			Ui.Run(() =>
			{
				// The second argument is true for the connected stick and false for the offline
				// bob. The NotEqual check shows it changes the index.
				Assert.Equal(icons.getIconIndex(BuddyIconList.BuddyIconId.diskBuddy, true, false, false), tile(stick).ImageIndex);
				Assert.Equal("Online", cell(stick, 1));
				Assert.EndsWith(" free", cell(stick, 2));
				Assert.Equal(icons.getIconIndex((BuddyIconList.BuddyIconId)3, false, false, false), tile("bob").ImageIndex);
				Assert.NotEqual(icons.getIconIndex((BuddyIconList.BuddyIconId)3, true, false, false), tile("bob").ImageIndex);
				Assert.Equal("Offline ", cell("bob", 1) + " " + cell("bob", 2));
				// An incoming-only tile is tagged with the account id prefixed by ____incoming#.
				Assert.Equal(icons.getIconIndex(0, false, false, true), tile("____incoming#carol").ImageIndex);
				Assert.Equal("Backs up here", cell("____incoming#carol", 1));
			});

			Ui.Run(() => Helpers.Get<ToolStripMenuItem>(form, "buddyDetailsMenuItem").PerformClick());
			Ui.Run(() =>
			{
				Assert.Equal(View.Details, list.View);
				// The details view shows 9 columns, and the cells checked below move to those
				// columns.
				Assert.Equal(9, list.Columns.Count);
				Assert.Equal("Yes No Yes", cell(stick, 1) + " " + cell(stick, 2) + " " + cell(stick, 3));
				Assert.Equal("No", cell("bob", 1));
			});
		}

		[Fact]
		public void TheHomePagesStripSlidesItsTilesLeftAndRightWhereTheyOverflow()
		{
			start();
			// Twelve buddies are more than the strip can show at once.
			for (int i = 0; i < 12; i++)
				Assert.Null(engine.AddBuddy("buddy" + i, "Buddy " + i, i));
			Ui.Run(() => Helpers.Get<TabControl>(form, "pages").SelectedTab = Helpers.Get<TabPage>(form, "homePage"));
			BuddyListView strip = Helpers.Get<BuddyListView>(form, "buddyStrip");
			Button left = Helpers.Get<Button>(form, "buddyStripLeft"), right = Helpers.Get<Button>(form, "buddyStripRight");
			// The strip starts at its left end, with right enabled and left disabled.
			Assert.True(Helpers.WaitFor(() => Ui.Run(() => strip.TheListView.Items.Count == 12 && right.Enabled && !left.Enabled), 10));

			int steps = 0;
			// Clicks right until it disables, capped at 20. The pump after each click lets the
			// slide finish before the next.
			for (; steps < 20 && Ui.Run(() => right.Enabled); steps++)
			{
				Ui.Run(() => right.PerformClick());
				Ui.Pump(600);
			}
			Ui.Run(() =>
			{
				ListView tiles = strip.TheListView;
				Assert.True(steps > 1);
				// At the right end the last tile's right edge, offset by the list's left, meets
				// the strip's width. For example, a strip 500 wide with the list at -300 needs the
				// last tile to end at 800.
				Assert.Equal(strip.Width, tiles.Items[11].Bounds.Right + tiles.Left);
			});
			// Steps back at most as many times as it went right, stopping when left disables; the
			// list should then sit at 0.
			for (; steps > 0 && Ui.Run(() => left.Enabled); steps--)
			{
				Ui.Run(() => left.PerformClick());
				Ui.Pump(600);
			}
			Ui.Run(() => Assert.Equal(0, strip.TheListView.Left));
		}

		[Fact]
		public void ABuddyByIdAndAFolderAreAddedFromTheMenuAndFilesBackUpToTheFolder()
		{
			start();
			string folder = Helpers.NewFolder();
			string files = Client.NewFiles("a.txt");
			// OK is clicked first with no ID, so a box asks for one and the queued OK closes it.
			// The ID is then typed and OK clicked again.
			Ui.Answer((Action<Form>)(dialog =>
			{
				Ui.findButton(dialog, "OK").PerformClick();
				Helpers.Get<TextBox>(dialog, "idTextBox").Text = "bob";
				Ui.findButton(dialog, "OK").PerformClick();
			}), "OK");
			open();
			click("addBuddyBuddyViewContextMenuItem");
			Assert.Contains("Please enter the ID of your buddy.", Ui.Shown[1]);

			Ui.Answer((Action<Form>)(dialog =>
			{
				Helpers.Get<RadioButton>(dialog, "localRadioButton").Checked = true;
				Helpers.Get<TextBox>(dialog, "folderTextBox").Text = folder;
				Helpers.Get<TextBox>(dialog, "nameTextBox").Text = "Stick";
				// The chosen icon's index becomes the location's Icon, as the check below expects.
				Helpers.Get<ListView>(dialog, "icons").Items[5].Selected = true;
				Ui.findButton(dialog, "OK").PerformClick();
			}));
			open();
			click("addBuddyBuddyViewContextMenuItem");
			Assert.Equal(new[] { "bob", "Stick" }, tiles());
			Assert.Equal(5, location(folder).Icon);

			engine.AddToBackupSets(files);
			Assert.True(Helpers.WaitFor(() => engine.ContainsBackups(Path.Combine(files, "a.txt")), 30));
			// The location's copies begin with the file's name, hence the wildcard.
			Assert.NotEmpty(Directory.GetFiles(folder, "a.txt*", SearchOption.AllDirectories));
		}

		[Fact]
		public void AnIncomingOnlyBuddyIsMadeAFullBuddyFromTheMenu()
		{
			start();
			engine.Permit("carol");
			open("____incoming#carol");
			Ui.Run(() =>
			{
				// For an incoming-only tile the add command makes it a full buddy, and delete and
				// pause are disabled.
				Assert.Equal("Add as Backup Buddy", command("addBuddyBuddyViewContextMenuItem").Text);
				Assert.False(command("deleteBuddyBuddyViewContextMenuItem").Enabled);
				Assert.False(command("pauseResumeBuddyViewContextMenuItem").Enabled);
			});
			click("addBuddyBuddyViewContextMenuItem");
			Assert.False(location("carol").IncomingOnly);
			Ui.Run(() => Assert.NotNull(tile("carol")));
		}

		[Fact]
		public void RemovingABuddyAndALocationAsksFirstThenTheirBackupsGo()
		{
			start();
			string folder = Helpers.NewFolder();
			string files = Client.NewFiles("a.txt");
			Assert.Null(engine.AddLocalLocation(folder, "Stick", 42, false));
			Assert.Null(engine.AddBuddy("bob", "Bob", 3));
			engine.AddToBackupSets(files);
			Assert.True(Helpers.WaitFor(() => engine.ContainsBackups(Path.Combine(files, "a.txt")), 30));

			Ui.Answer("Cancel");
			// Cancel at the question leaves the location in place.
			open(folder);
			click("deleteBuddyBuddyViewContextMenuItem");
			Assert.Contains("This will remove all of your backups from this buddy", Ui.Shown[0]);
			Assert.NotNull(location(folder));

			Ui.Answer("Remove Buddies");
			// Both tiles are removed with one answer, and the stick's folder is then emptied of
			// its backups.
			open(folder, "bob");
			click("deleteBuddyBuddyViewContextMenuItem");
			Assert.Empty(engine.Locations());
			Assert.Empty(tiles());
			Assert.False(engine.ContainsBackups(Path.Combine(files, "a.txt")));
			Assert.Empty(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
		}

		[Fact]
		public void AnUnpluggedLocationIsRemovedOnlyWhenTheUserSaysRemoveAnyway()
		{
			start();
			string folder = Helpers.NewFolder();
			Assert.Null(engine.AddLocalLocation(folder, "Stick", 42, false));
			// With the folder gone the location counts as unplugged, and removal asks with its own
			// question.
			Directory.Delete(folder);
			Ui.Answer("Cancel");
			open(folder);
			click("deleteBuddyBuddyViewContextMenuItem");
			Assert.Contains("The backup location \"Stick\" isn't connected at the moment.", Ui.Shown[0]);
			Assert.NotNull(location(folder));

			Ui.Answer("Remove Anyway");
			open(folder);
			click("deleteBuddyBuddyViewContextMenuItem");
			Assert.Empty(engine.Locations());
		}

		[Fact]
		public void OneBuddyIsPausedAndResumedAndTheMenuFollows()
		{
			start();
			Assert.Null(engine.AddBuddy("bob", "Bob", 3));
			Assert.Null(engine.AddBuddy("dave", "Dave", 4));
			open("bob");
			Ui.Run(() => Assert.Equal("Pause", command("pauseResumeBuddyViewContextMenuItem").Text));
			// Only the selected buddy is paused; dave keeps running.
			click("pauseResumeBuddyViewContextMenuItem");
			Assert.True(location("bob").Paused);
			Assert.False(location("dave").Paused);
			open("bob");
			Ui.Run(() => Assert.Equal("Resume", command("pauseResumeBuddyViewContextMenuItem").Text));
			Ui.Run(() => Assert.Equal("Paused", tile("bob").SubItems[1].Text));
			click("pauseResumeBuddyViewContextMenuItem");
			Assert.False(location("bob").Paused);
			open("bob");
			Ui.Run(() => Assert.Equal("Pause", command("pauseResumeBuddyViewContextMenuItem").Text));
		}

		[Fact]
		public void ABuddysPropertiesChangeItsNameAndAvatar()
		{
			start();
			Assert.Null(engine.AddBuddy("bob", "Bob", 3));
			Ui.Answer((Action<Form>)(dialog =>
			{
				Helpers.Get<TextBox>(dialog, "nameTextBox").Text = "Robert";
				Helpers.Get<ListView>(dialog, "icons").Items[10].Selected = true;
				Ui.findButton(dialog, "OK").PerformClick();
			}));
			open("bob");
			click("propertiesBuddyViewContextMenuItem");
			// The properties dialog's title starts with the buddy's current name.
			Assert.StartsWith("Bob Properties", Ui.Shown[0]);
			Assert.Equal("Robert", location("bob").Name);
			Assert.Equal(10, location("bob").Icon);
			open("bob");
			Ui.Run(() => Assert.Equal("Robert", tile("bob").Text));
		}

		[Fact]
		public void ChatOpensABuddysWindowAndSendingWhileNotLoggedInSaysSo()
		{
			start();
			string folder = Helpers.NewFolder();
			Assert.Null(engine.AddLocalLocation(folder, "Stick", 42, false));
			Assert.Null(engine.AddBuddy("bob", "Bob", 3));
			open(folder);
			// Chat is disabled for a local location.
			Ui.Run(() => Assert.False(command("chatContextMenuItem").Enabled));
			open("bob");
			click("chatContextMenuItem");
			Form window = chatWindow(form, "bob");
			Assert.NotNull(window);

			Ui.Answer("OK");
			send(window, "hello");
			// The message may come from more than one box, so all the shown texts are joined
			// before the check.
			Assert.Contains("You are not currently connected to the chat server", string.Join("\n", Ui.Shown));
		}

		[Fact]
		public void ChatFromTheBuddiesPageSignsInWithTheAccountAndReachesTheBuddy()
		{
			// Disposing the server after the test stops it through the script.
			using (new ProsodyServer())
			{
				start("alice-secret");
				Assert.Null(engine.AddBuddy("bob", "Bob", 3));
				JabberChat bob = Ui.Run(() =>
				{
					Form bobs = new Form();
					// Created, as JabberChat calls on it from the connection's thread
					_ = bobs.Handle;
					// Bob's side signs in as a second client on the local server.
					return new JabberChat(bobs, "bob", "bob-secret", "localhost", null, 0);
				});
				// Both clients must be authenticated before the chat, or the message could be sent
				// while alice is not signed in.
				Assert.True(Helpers.WaitFor(() => Helpers.Get<JabberClient>(form.jabberChat, "client").IsAuthenticated && Helpers.Get<JabberClient>(bob, "client").IsAuthenticated, 20));

				open("bob");
				click("chatContextMenuItem");
				send(chatWindow(form, "bob"), "hello");
				// Each transcript line is the sender's name, a colon and the text.
				Assert.True(Helpers.WaitFor(() => transcript(bob.form, "alice") == "alice: hello\n", 10));
				Ui.Run(() => bob.SendChatMessage("alice", "hi alice"));
				Assert.True(Helpers.WaitFor(() => transcript(form, "bob") == "alice: hello\nbob: hi alice\n", 10));
				// Both chats are disposed on the UI thread, and the client stopped, while the
				// server still runs.
				Ui.Run(() =>
				{
					bob.Dispose();
					bob.form.Dispose();
					form.jabberChat.Dispose();
				});
				Client.Stop();
			}
		}

		private static Form chatWindow(Form owner, string buddy)
		{
			// Finds the owner's open chat window for that buddy, skipping disposed ones; null when
			// there is none.
			return Ui.Run(() => Array.Find(owner.OwnedForms, f => f.Text == "Chat with " + buddy && !f.IsDisposed));
		}

		private static string transcript(Form owner, string buddy)
		{
			Form window = chatWindow(owner, buddy);
			// Carriage returns are dropped so transcripts compare with newlines alone.
			return window == null ? null : Ui.Run(() => window.Controls["transcriptTextBox"].Text.Replace("\r", ""));
		}

		private static void send(Form window, string text)
		{
			Ui.Run(() =>
			{
				window.Controls["messageTextBox"].Text = text;
				((Button)window.Controls["sendButton"]).PerformClick();
			});
		}
	}
}
