/*
 * Drives the options dialog, and in AccountTests its account page, through the Ui and Helpers test
 * helpers. open and fromMenu show the dialog without closing it and hand it back, and the test
 * then reads and sets its controls by field name. Those reads and writes go through get, items, go
 * and click, all on the UI thread. Settings put in force with button1 are checked after a restart,
 * and each test closes the dialog with button2 when it is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using bbfrontend;
using FrontEnd_DotNet;
using SafetyNet;
using Xunit;

namespace DalnoVan.Tests
{
	/// <summary>
	/// The options dialog, opened from the client's menu or home page: its settings, ignored items,
	/// buddy permissions and backup groups.
	/// </summary>
	public class OptionsTests : IDisposable
	{
		/// <summary>
		/// The dialog under test, set by each test before get, items or click are used.
		/// </summary>
		private OptionsDialog dialog;

		public void Dispose()
		{
			Client.Stop();
		}

		/// <summary>
		/// Opens the options dialog as the user does, and leaves it open for the test.
		/// </summary>
		internal static OptionsDialog open(Action click)
		{
			// The queued answer only captures the dialog and does not close it, so it stays open
			// for the test.
			OptionsDialog shown = null;
			Ui.Answer((Action<Form>)(form => shown = (OptionsDialog)form));
			// BeginInvoke queues the click and lets this Ui.Run call return. Otherwise ShowDialog
			// would block it until the dialog closed.
			Ui.Run(() => Client.Form.BeginInvoke(new MethodInvoker(click)));
			Assert.True(Helpers.WaitFor(() => shown != null, 30));
			// Clearing the answers and Shown means that Ui.Shown[0] in the tests is the first
			// dialog shown after the options dialog.
			Ui.Answer();
			return shown;
		}

		internal static OptionsDialog fromMenu()
		{
			return open(() => Helpers.Get<ToolStripMenuItem>(Client.Form, "optionsMenuItem").PerformClick());
		}

		private T get<T>(string field)
		{
			return Helpers.Get<T>(dialog, field);
		}

		private List<string> items(string listBox)
		{
			// Items are cast to string, so this throws for a list holding other objects.
			return Ui.Run(() => get<ListBox>(listBox).Items.Cast<string>().ToList());
		}

		/// <summary>
		/// Shows a page of the dialog and one of its tabs, so that their buttons can be clicked.
		/// </summary>
		internal static void go(OptionsDialog dialog, string page, string tab)
		{
			// The page button goes first, then the tab is selected, so that the tab's buttons can
			// be reached.
			Ui.Run(() =>
			{
				Helpers.Get<ToolStripButton>(dialog, page).PerformClick();
				Helpers.Get<TabControl>(dialog, "userSettingsTab").SelectedTab = Helpers.Get<TabPage>(dialog, tab);
			});
		}

		private void click(string button, string listBox = null, string item = null)
		{
			Ui.Run(() =>
			{
				// Selecting the item first matters because the remove, block and permit buttons
				// act on the list's selection.
				if (listBox != null)
					get<ListBox>(listBox).SelectedItem = item;
				get<Button>(button).PerformClick();
			});
		}

		/// <summary>
		/// The answer for a text-input dialog. The cast throws for any other dialog, and Ui reports
		/// that error on the next Ui.Run.
		/// </summary>
		private static Action<Form> type(string text)
		{
			return form =>
			{
				((TextInputDialog)form).textBox.Text = text;
				Ui.findButton(form, "OK").PerformClick();
			};
		}

		[Fact]
		public void EveryPageShowsItsSettingsAndOKPutsThemInForceAfterARestart()
		{
			Client.Start(true);
			string buddyBackups = Helpers.NewFolder();
			dialog = fromMenu();
			Ui.Run(() =>
			{
				Assert.Equal("1 copy of your files spread amongst your buddies", get<Label>("copiesInfo").Text);
				get<TrackBar>("trackBar1").Value = 2;
				get<NumericUpDown>("backupAllowance").Value = 25;
				get<ToolStripButton>("userBut").PerformClick();
				Assert.Equal("alice", get<Label>("usernameLabel").Text);
				ListView icons = get<ListView>("icons");
				// The last icon in the list is selected; the assertion below shows that it is
				// bbWebstore.
				icons.Items[icons.Items.Count - 1].Selected = true;
				get<ToolStripButton>("buddiesBut").PerformClick();
				get<ComboBox>("proxyPeerSetting").SelectedIndex = 0;
				get<ToolStripButton>("networkBut").PerformClick();
				get<ComboBox>("comboBox1").SelectedIndex = 0;
				get<NumericUpDown>("limitUploads").Value = 300;
				get<RadioButton>("manualProxy").Checked = true;
				dialog.httpProxyServer.Text = "proxy.example";
				dialog.httpProxyPort.Text = "3128";
				get<ToolStripButton>("advancedBut").PerformClick();
				get<CheckBox>("hiddenFilesCheck").Checked = true;
				dialog.backupLocationTextBox.Text = buddyBackups;
			});
			int icon = Ui.Run(() => (int)get<BuddyIconChooserListView>("icons").getSelectedIcon());
			Assert.Equal((int)BuddyIconList.BuddyIconId.bbWebstore, icon);
			// button1 applies the settings, and a notice says that some of them take effect only
			// after a restart.
			click("button1");
			Assert.Contains("only take effect after DalnoVan is restarted", Ui.Shown[0]);

			// The restart makes the client read back the saved settings.
			Client.Stop();
			Client.Run();
			// An allowance of 25 is stored in bytes: 25L << 30 is 25 × 1,073,741,824 =
			// 26,843,545,600.
			Assert.Equal(25L << 30, Client.Form.actor.Figures().SpaceAllowed);
			Assert.Equal(buddyBackups, Engine.BuddiesBackupFolder);
			dialog = fromMenu();
			Ui.Run(() =>
			{
				// Track bar value 2, set before the restart, comes back as 3 copies.
				Assert.Equal("3 copies of your files spread amongst your buddies", get<Label>("copiesInfo").Text);
				Assert.Equal(25, get<NumericUpDown>("backupAllowance").Value);
				Assert.Equal(icon, (int)get<BuddyIconChooserListView>("icons").getSelectedIcon());
				Assert.Equal(0, get<ComboBox>("proxyPeerSetting").SelectedIndex);
				Assert.Equal(300, get<NumericUpDown>("limitUploads").Value);
				Assert.True(get<RadioButton>("manualProxy").Checked);
				Assert.Equal("proxy.example:3128", dialog.httpProxyServer.Text + ":" + dialog.httpProxyPort.Text);
				Assert.True(get<CheckBox>("hiddenFilesCheck").Checked);
				Assert.Equal(buddyBackups, dialog.backupLocationTextBox.Text);
			});
			click("button2");
		}

		[Fact]
		public void InvalidPortsAndProxyAreRefusedAndThePageStays()
		{
			Client.Start(true);
			dialog = fromMenu();
			go(dialog, "networkBut", "networkTab");
			Ui.Run(() =>
			{
				get<RadioButton>("manualProxy").Checked = true;
				// Proxy port 0 is below the allowed range of 1 to 65535.
				dialog.httpProxyPort.Text = "0";
				// TCP port 70000 is above the allowed range.
				get<MaskedTextBox>("tcpPortTextBox").Text = "70000";
				dialog.chooseUniqueUDP.Checked = false;
				// With the unique-UDP choice cleared, the empty UDP port field must hold a valid
				// value.
				get<MaskedTextBox>("udpClientPortTextBox").Text = "";
			});
			click("button1");
			// Each of the four errors gets its own message box, and together they include the
			// empty proxy host.
			Assert.Equal(4, Ui.Shown.Count);
			foreach (string refused in new[] { "Proxy Port must be between 1 and 65535", "Proxy host is not valid", "TCP Port must", "UDP Client Port must" })
				Assert.Contains(refused, string.Join("|", Ui.Shown));
			Ui.Run(() =>
			{
				// The attempt to leave the page is refused while it holds invalid values, so
				// networkTab stays selected.
				get<TabControl>("userSettingsTab").SelectedTab = get<TabPage>("limitsTab");
				Assert.True(dialog.Visible && get<TabControl>("userSettingsTab").SelectedTab == get<TabPage>("networkTab"));
			});
			// Nothing from the refused page was saved: proxyMode is still 0.
			Assert.Equal(0, Settings.GetInt("proxyMode"));
			click("button2");
		}

		[Fact]
		public void TheHomePageLinksOpenTheirTabAndALimitUnder100KbpsIsCorrected()
		{
			Client.Start(true);
			object home = Helpers.Get<object>(Client.Form, "homePanel");
			// The link handler is called by reflection with null sender and arguments. The dialog
			// then shows only the linked tab.
			dialog = open(() => Helpers.Call(home, "increaseBackupSpaceLink_LinkClicked", null, null));
			Ui.Run(() => Assert.Equal(new[] { get<TabPage>("backupSpaceTab") }, get<TabControl>("userSettingsTab").TabPages.Cast<TabPage>()));
			click("button2");

			dialog = open(() => Helpers.Call(home, "raise_ChangeBandwidthThrottle"));
			NumericUpDown limit = get<NumericUpDown>("limitUploads");
			Ui.Run(() =>
			{
				Assert.Equal(new[] { get<TabPage>("limitsTab") }, get<TabControl>("userSettingsTab").TabPages.Cast<TabPage>());
				limit.Text = "50";
				// The Leave handler is called directly because focus never leaves the box in the
				// test. For example, 50 is raised to the minimum of 100 and a message is shown.
				Helpers.Call(dialog, "limitBox_Leave", limit, EventArgs.Empty);
				Assert.Equal(100, limit.Value);
			});
			Assert.Contains("Must be at least 100 Kilobits/second", Ui.Shown[0]);
			click("button2");
		}

		[Fact]
		public void IgnoredExtensionsAndFolderNamesAreAddedWithTheirBackupsRemovedAndRemoved()
		{
			string files = Client.NewFiles("a.txt", "b.jpg", "Music/c.txt");
			Engine engine = Client.Start(true).actor;
			engine.AddLocalLocation(Helpers.NewFolder(), "Stick", 42, true);
			engine.AddToBackupSets(files);
			// Both files to be ignored must be backed up first, so that their later removal can be
			// checked.
			Assert.True(Helpers.WaitFor(() => engine.ContainsBackups(Path.Combine(files, "b.jpg")) && engine.ContainsBackups(Path.Combine(files, "Music", "c.txt")), 30));
			dialog = fromMenu();
			go(dialog, "backupsBut", "ignoredItemsTab");
			// ".jpg" is typed into the input dialog, and "Remove Backups" confirms deleting the
			// existing .jpg backups.
			Ui.Answer(type(".jpg"), "Remove Backups");
			click("ignoreExtAddButton");
			// Answers for both folder clicks are queued at once. The first click consumes "a*",
			// which is refused, and its "OK". The second consumes "Music" and "Remove Backups".
			Ui.Answer(type("a*"), "OK", type("Music"), "Remove Backups");
			click("ignoreDirAddButton");
			// Shown[0] is the input dialog, so the refusal is Shown[1].
			Assert.Contains("This directory isn't allowed", Ui.Shown[1]);
			click("ignoreDirAddButton");
			Assert.Equal(new[] { ".jpg" }, items("ignoredExtListBox"));
			Assert.Equal(new[] { "Music" }, items("ignoredDirListBox"));
			Assert.False(engine.ContainsBackups(Path.Combine(files, "b.jpg")));
			Assert.False(engine.ContainsBackups(Path.Combine(files, "Music", "c.txt")));
			// a.txt matches neither the ignored extension nor the ignored folder, so its backup
			// stays.
			Assert.True(engine.ContainsBackups(Path.Combine(files, "a.txt")));

			click("ignoreExtRemoveButton", "ignoredExtListBox", ".jpg");
			click("ignoreDirRemoveButton", "ignoredDirListBox", "Music");
			Assert.Empty(items("ignoredExtListBox").Concat(items("ignoredDirListBox")));
			// Removing both entries clears the engine's ignore lists as well as the dialog's.
			Assert.Empty(engine.IgnoredExtensions.Concat(engine.IgnoredFolders));
			click("button2");
		}

		[Fact]
		public void BuddiesAreBlockedWithTheirBackupsHereRemovedPermittedAndMovedBetweenTheLists()
		{
			Engine engine = Client.Start(true).actor;
			// This folder holds bob's backups kept on this machine; blocking bob must delete it.
			string kept = Path.Combine(Engine.BuddiesBackupFolder, "bob");
			Directory.CreateDirectory(kept);
			// A null result means dave was added as a buddy. As a buddy, dave is refused by the
			// blocked list below.
			Assert.Null(engine.AddBuddy("dave", "Dave", 3));
			dialog = fromMenu();

			go(dialog, "buddiesBut", "buddyPermissionsTab");
			Ui.Answer(type("bob"));
			click("permittedBuddyAddButton");
			Assert.Equal(new[] { "bob" }, items("permittedBuddiesListBox"));
			Ui.Answer("Block Buddy");
			click("blockPermittedButton", "permittedBuddiesListBox", "bob");
			Assert.Contains("This will remove all of \"bob\"'s backups", Ui.Shown[0]);
			Assert.Equal(new[] { "bob" }, items("blockedBuddiesListBox"));
			Assert.False(Directory.Exists(kept));

			Ui.Answer(type("dave"));
			click("blockedBuddyAddButton");
			// Shown[0] is the input dialog, so the refusal is Shown[1].
			Assert.Contains("cannot be added to your blocked list", Ui.Shown[1]);
			Ui.Answer(type("carol"));
			click("blockedBuddyAddButton");
			// The engine keeps the blocked names in the order they were added.
			Assert.Equal(new[] { "bob", "carol" }, engine.Blocked);

			Ui.Answer("Unblock Buddy");
			// Unblocking moves bob from the blocked list to the permitted list.
			click("permitBlockedButton", "blockedBuddiesListBox", "bob");
			Assert.Equal(new[] { "carol" }, items("blockedBuddiesListBox"));
			Assert.Equal(new[] { "bob" }, engine.Permitted);
			click("button2");
		}

		[Fact]
		public void BackupGroupsAreAddedGivenTheirFoldersAndRemoved()
		{
			string photos = Client.NewFiles("a.jpg"), music = Client.NewFiles("b.mp3");
			Engine engine = Client.Start(true).actor;
			engine.AddLocalLocation(Helpers.NewFolder(), "Stick", 42, true);
			engine.AddToBackupSets(photos);
			engine.AddToBackupSets(music);
			dialog = fromMenu();
			go(dialog, "backupsBut", "backupGroups");
			CheckedListBox which = get<CheckedListBox>("backupGroupsWhich");

			Ui.Answer(type("Holiday"));
			// A new group is selected at once. Its folder list holds the backup sets in the order
			// they were added.
			click("backupGroupsAdd");
			Ui.Run(() =>
			{
				Assert.Equal("Holiday", get<ListBox>("backupGroupsItems").SelectedItem);
				Assert.Equal(new[] { photos, music }, which.Items.Cast<string>());
				which.SetItemChecked(0, true);
			});
			// Single throws unless exactly one group exists. Only the checked photos set carries
			// the group's id, and music stays at NON_ID.
			int id = engine.Groups.Single().Id;
			Assert.Equal(new[] { id, (int)BackupGroup.ID.NON_ID }, engine.BackupSets.Select(s => s.Group));

			Ui.Run(() =>
			{
				// Removing the group empties the list and the engine's groups, and each backup set
				// goes back to NON_ID.
				get<Button>("backupGroupsRemove").PerformClick();
				Assert.Empty(get<ListBox>("backupGroupsItems").Items);
			});
			Assert.Empty(engine.Groups);
			Assert.All(engine.BackupSets, s => Assert.Equal((int)BackupGroup.ID.NON_ID, s.Group));
			click("button2");
		}
	}

	/// <summary>
	/// The account's e-mail and password, changed from the options dialog's User page.
	/// </summary>
	public class AccountTests : IDisposable
	{
		public void Dispose()
		{
			Client.Stop();
		}

		[Fact]
		public void TheEmailAndPasswordAreChangedWithTheCurrentPassword()
		{
			Client.Start(true);
			OptionsDialog dialog = OptionsTests.fromMenu();
			OptionsTests.go(dialog, "userBut", "userTab");
			List<string> labels = new List<string>();
			// One handler fills the email dialog twice. The wrong password brings up an error box,
			// which Ui's timer closes because no answers are left. The correct password then
			// succeeds. Shown[0] is the email dialog itself.
			Ui.Answer((Action<Form>)(form =>
			{
				Helpers.Get<TextBox>(form, "emailTextBox").Text = "alice@example.org";
				Helpers.Get<TextBox>(form, "passwordTextBox").Text = "wrong1";
				Ui.findButton(form, "OK").PerformClick();
				Helpers.Get<TextBox>(form, "passwordTextBox").Text = Client.Password;
				Ui.findButton(form, "OK").PerformClick();
			}));
			Ui.Run(() => Helpers.Get<Button>(dialog, "changeEmailBut").PerformClick());
			Assert.Contains("Your password was incorrect", Ui.Shown[1]);
			Assert.Contains("Email successfully changed.", Ui.Shown[2]);
			Ui.Run(() => Assert.Equal("alice@example.org", Helpers.Get<Label>(dialog, "emailLabel").Text));

			Ui.Answer((Action<Form>)(form =>
			{
				// The strength and match labels are recorded before each OK, while the dialog
				// still shows the typed values.
				Action<string, string, string> fill = (old, password, again) =>
				{
					Helpers.Get<TextBox>(form, "oldPasswordTextBox").Text = old;
					Helpers.Get<TextBox>(form, "newPasswordTextBox").Text = password;
					Helpers.Get<TextBox>(form, "newPasswordAgainTextBox").Text = again;
					labels.Add(Helpers.Get<Label>(form, "strengthLabel").Text + "/" + Helpers.Get<Label>(form, "matchesLabel").Text);
					Ui.findButton(form, "OK").PerformClick();
				};
				// The three attempts show, in order, a mismatch error, a wrong-password error and
				// success: Shown[1] to Shown[3].
				fill(Client.Password, "Secret12!", "Secret12?");
				fill("wrong1", "Secret12!", "Secret12!");
				fill(Client.Password, "Secret12!", "Secret12!");
			}));
			Ui.Run(() => Helpers.Get<Button>(dialog, "changePassBut").PerformClick());
			Assert.Equal(new[] { "Strong/Mismatch", "Strong/Matches", "Strong/Matches" }, labels);
			Assert.Contains("The two passwords do not match", Ui.Shown[1]);
			Assert.Contains("Your password was incorrect", Ui.Shown[2]);
			Assert.Contains("Password successfully changed.", Ui.Shown[3]);
			// The server accepts the engine's stored password, so the new password reached the
			// account as well as the engine.
			Assert.Equal(AccountResult.OK, AccountService.ChangeEmail(Client.User, Client.Form.actor.Password, "a@example.org"));
			Assert.Equal("Secret12!", Client.Form.actor.Password);
			Ui.Run(() => Helpers.Get<Button>(dialog, "button2").PerformClick());
		}

		[Fact]
		public void PasswordStrengthIsRatedByScoreThresholdsOnceLongEnough()
		{
			// The controls are created and read on the UI thread.
			List<string> ratings = Ui.Run(() =>
			{
				TextBox password = new TextBox(), again = new TextBox();
				Label strength = new Label();
				// The last argument, 6, is the minimum length, so the five-character "Abc1!" is
				// rated too short whatever its score.
				new PasswordStrengthLabel(password, again, strength, new Label(), 6);
				// lower-case letters and one digit score 4 a character less 10: 30, 34, 50, 54, 70, 74
				return new[] { "Abc1!", "abcdefghi1", "abcdefghij1", "abcdefghijklmn1", "abcdefghijklmno1", "abcdefghijklmnopqrs1", "abcdefghijklmnopqrst1" }
					.Select(p => { password.Text = p; return strength.Text; }).ToList();
			});
			// Paired with the scores, the results place the limits between 30 (Weak) and 34
			// (Medium), between 50 (Medium) and 54 (Strong), and between 70 (Strong) and 74 (Very
			// strong).
			Assert.Equal(new[] { "Too short", "Weak", "Medium", "Medium", "Strong", "Strong", "Very strong" }, ratings);
		}
	}
}
