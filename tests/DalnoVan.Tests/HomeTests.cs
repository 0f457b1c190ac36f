/*
 * Drives the home panel of a client run in the test process and checks what it shows as the
 * engine's state changes. start creates a folder with one file in a subfolder and one at the top,
 * runs the client and takes the panel from the form's field. control, text and click reach the
 * panel's private members by reflection, and every read or click goes through Ui.Run on the UI
 * thread. showsStatus polls for up to 30 seconds, so a test can wait for a status text and its
 * picture to appear together. setting saves the engine after changing a value, so the running
 * client picks it up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FrontEnd_DotNet;
using SafetyNet;
using Xunit;

namespace DalnoVan.Tests
{
	/// <summary>
	/// The home page, from the client's start: the status and its link, the backup figures, the help
	/// pictures and the list of backup sets.
	/// </summary>
	public class HomeTests : IDisposable
	{
		private HomePanel home;
		private string files;

		private Engine engine
		{
			get { return Client.Form.actor; }
		}

		private void start()
		{
			files = Client.NewFiles("docs/a.txt", "b.txt");
			Client.Run();
			home = Helpers.Get<HomePanel>(Client.Form, "homePanel");
		}

		public void Dispose()
		{
			Client.Stop();
		}

		private T control<T>(string name)
		{
			return Helpers.Get<T>(home, name);
		}

		private string text(string label)
		{
			return Ui.Run(() => control<Control>(label).Text);
		}

		private bool showsStatus(string text, Image picture)
		{
			// Text and picture are read in the same UI-thread call, and the picture is compared by
			// reference with the BBIcons member.
			return Helpers.WaitFor(() => Ui.Run(() => control<Label>("statusLabel").Text == text && control<PictureBox>("statusPicture").Image == picture), 30);
		}

		private void click(string handler)
		{
			// The handler is found by name and given null for both the sender and the event
			// arguments.
			Ui.Run(() => Helpers.Call(home, handler, null, null));
		}

		/// <summary>
		/// Clicks the status link and gives the part of the options it opened.
		/// </summary>
		private OptionsDialog.Show optionsFromStatusLink()
		{
			// ALL stays when no options dialog is shown, so a link that opens something else
			// returns ALL.
			OptionsDialog.Show shown = OptionsDialog.Show.ALL;
			Ui.Answer((Action<Form>)(options =>
			{
				// showSettings records which part of the options the link asked for, and the
				// dialog is closed right after it is read.
				shown = Helpers.Get<OptionsDialog.Show>(options, "showSettings");
				options.Close();
			}));
			click("backupStatusLink_LinkClicked");
			return shown;
		}

		private static void setting(string name, int value)
		{
			Settings.SetInt(name, value);
			Engine.Instance.Save();
		}

		[Fact]
		public void TheStatusFollowsTheEngineAndItsLinkActs()
		{
			Client.Prepare(true);
			start();
			// With no backup set, the status warns and its link opens the dialog for choosing
			// backups, which is cancelled here.
			Assert.True(showsStatus("No backups chosen", BBIcons.warning24));
			Ui.Answer("Cancel");
			click("backupStatusLink_LinkClicked");
			Assert.StartsWith("DalnoVan - Choose Backups", Ui.Shown[0]);

			// The OK answers the one message that follows adding the set while there is still no
			// location.
			Ui.Answer("OK");
			engine.AddToBackupSets(files);
			Assert.True(Helpers.WaitFor(() => Ui.Shown.Count == 1, 30));
			Assert.True(showsStatus("No buddies to back up to", BBIcons.warning24));
			Ui.Answer("Cancel");
			click("backupStatusLink_LinkClicked");
			Assert.StartsWith("Add Backup Location", Ui.Shown[0]);

			string stick = Helpers.NewFolder();
			// A null result means the location was added without an error.
			Assert.Null(engine.AddLocalLocation(stick, "Stick", 42, true));
			Assert.True(showsStatus("All files are backed up", BBIcons.tick24));
			// Once all files are backed up the link has nothing to offer and is hidden.
			Ui.Run(() => Assert.False(control<LinkLabel>("backupStatusLink").Visible));

			// Two copies with one location leaves both files a copy short, so 2 files are to go
			// and the link opens the bandwidth limits.
			setting("backupCopies", 2);
			Assert.True(showsStatus("Backing up: 2 files to go", BBIcons.clockRun24));
			Assert.Equal(OptionsDialog.Show.BANDWIDTH_LIMITS, optionsFromStatusLink());

			// Pausing from the main window's menu changes the status, and its link resumes the
			// backups.
			Ui.Run(() => Helpers.Get<ToolStripMenuItem>(Client.Form, "pauseMenuItem").PerformClick());
			Assert.True(showsStatus("Backups are paused", BBIcons.warning24));
			click("backupStatusLink_LinkClicked");
			Assert.False(engine.Paused);

			// The location's folder is deleted and the engine saved, after which the status waits
			// for buddies.
			Directory.Delete(stick, true);
			engine.Save();
			Assert.True(showsStatus("Waiting for buddies to come online", BBIcons.clock24));

			// A 0 GB allowance puts the status out of space, and the link opens the backup space
			// options.
			setting("backupAllowanceGB", 0);
			Assert.True(showsStatus("Out of backup space", BBIcons.warning24));
			Assert.Equal(OptionsDialog.Show.BACKUP_SPACE, optionsFromStatusLink());
		}

		[Fact]
		public void TheFiguresComeFromTheEngineAndMoreShowsTheFilesWaiting()
		{
			Client.Prepare(true);
			// Two copies are set before the start, with one location, so the files stay waiting
			// and the list below has entries.
			setting("backupCopies", 2);
			start();
			Ui.Answer("OK");
			Assert.Null(engine.AddLocalLocation(Helpers.NewFolder(), "Stick", 42, true));
			engine.AddToBackupSets(files);
			Assert.True(showsStatus("Backing up: 2 files to go", BBIcons.clockRun24));
			Assert.True(Helpers.WaitFor(() => text("backupsProgressLabel") == "100%", 30));
			Assert.Equal("10.0 GB free", text("mySpaceLabel"));
			Ui.Run(() => Assert.False(control<ListView>("listView1").Visible));

			// The link toggles the list of files waiting, along with the full label and bar, and
			// its text switches between "Hide" and "More...".
			click("backupsExpandLinkLabel_LinkClicked");
			Assert.Equal("Hide", text("backupsExpandLinkLabel"));
			Assert.Equal("0%", text("fullLabel"));
			Ui.Run(() =>
			{
				List<string> waiting = new List<string>();
				foreach (ListViewItem item in control<ListView>("listView1").Items)
					waiting.Add(item.Text + " in " + item.SubItems[1].Text);
				// Sorted because the list's order isn't part of the check.
				waiting.Sort();
				Assert.Equal(new[] { "a.txt in " + Path.Combine(files, "docs"), "b.txt in " + files }, waiting);
				Assert.True(control<ProgressBar>("fullProgress").Visible);
			});
			click("backupsExpandLinkLabel_LinkClicked");
			Assert.Equal("More...", text("backupsExpandLinkLabel"));
			Ui.Run(() => Assert.False(control<ListView>("listView1").Visible));

			// A 3 MB file (3 << 20) kept for another user's backups, with a 0 GB allowance, shows
			// buddies' space as 3 MB over the limit, in red.
			string kept = Path.Combine(Engine.BuddiesBackupFolder, "bob");
			Directory.CreateDirectory(kept);
			File.WriteAllBytes(Path.Combine(kept, "x"), new byte[3 << 20]);
			setting("backupAllowanceGB", 0);
			Assert.True(showsStatus("Out of backup space", BBIcons.warning24));
			Assert.Equal("1 KB over limit", text("mySpaceLabel"));
			Assert.Equal("3 MB over limit", text("buddiesSpaceLabel"));
			Ui.Run(() => Assert.Equal(Color.Red, control<Label>("buddiesSpaceLabel").ForeColor));
		}

		[Fact]
		public void AHelpPictureOpensItsPageInTheBrowser()
		{
			string folder = Helpers.NewFolder();
			string opened = Path.Combine(folder, "opened");
			// A fake browser script appends each URL it receives to a file; BROWSER points at it
			// during the test and is restored in finally for later tests.
			File.WriteAllText(Path.Combine(folder, "browser"), "#!/bin/sh\necho \"$1\" >> '" + opened + "'\n");
			Helpers.Run("chmod", "+x browser", folder, null).WaitForExit();
			string browser = Environment.GetEnvironmentVariable("BROWSER");
			Environment.SetEnvironmentVariable("BROWSER", Path.Combine(folder, "browser"));
			try
			{
				Client.Prepare(true);
				start();
				click("spaceUsedHelp_Click");
				Assert.True(Helpers.WaitFor(() => File.Exists(opened), 30));
				click("minBackupHelp_Click");
				// The second click's URL is waited for as the second line, so the lines follow the
				// order of the clicks.
				Assert.True(Helpers.WaitFor(() => File.ReadAllLines(opened).Length == 2, 30));
				Assert.Equal(new[] { HelpURLs.BackupSpace, HelpURLs.BackupLevels }, File.ReadAllLines(opened));
			}
			finally
			{
				Environment.SetEnvironmentVariable("BROWSER", browser);
			}
		}

		[Fact]
		public void TheBackupSetsListShowsEachSetAndItsProperties()
		{
			Client.Prepare(true);
			start();
			string other = Client.NewFiles("c.txt");
			Assert.Null(engine.AddLocalLocation(Helpers.NewFolder(), "Stick", 42, true));
			engine.AddToBackupSets(files);
			engine.AddToBackupSets(other);
			// Removing the docs subfolder from the first set excludes it, which the set's
			// properties dialog lists later.
			ChangeSet changes = new ChangeSet(engine);
			changes.Remove(Path.Combine(files, "docs"));
			changes.Apply();
			// The new group has no sets yet, so both rows first show None.
			BackupGroup.ID work = engine.AddGroup("Work");
			BackupSetsUI sets = control<BackupSetsUI>("backupSets");
			ListView list = Helpers.Get<ListView>(sets, "listView");
			Func<string> listed = () => Ui.Run(() =>
			{
				string shown = "";
				foreach (ListViewItem item in list.Items)
					shown += item.Text + ": " + item.SubItems[1].Text + "\n";
				return shown;
			});
			Assert.True(Helpers.WaitFor(() => listed() == files + ": None\n" + other + ": None\n", 30));

			string excluded = null;
			// The properties answer keeps the first excluded entry, picks group index 1 and
			// confirms.
			Ui.Answer((Action<Form>)(dialog =>
			{
				excluded = (string)Helpers.Get<ListBox>(dialog, "excludedList").Items[0];
				Helpers.Get<ComboBox>(dialog, "groupCombo").SelectedIndex = 1;
				Ui.findButton(dialog, "OK").PerformClick();
			}));
			Ui.Run(() =>
			{
				list.Items[0].Selected = true;
				// Selecting the first row and calling ItemActivate opens its properties, the way
				// activating the row does.
				Helpers.Call(sets, "listView_ItemActivate", null, null);
			});
			Assert.Contains(files, Ui.Shown[0]);
			Assert.Equal(Path.Combine(files, "docs"), excluded);
			Assert.True(Helpers.WaitFor(() => listed() == files + ": Work\n" + other + ": None\n", 30));
			// The group ID is compared as an int with the first set's Group.
			Assert.Equal((int)work, engine.BackupSets[0].Group);
		}
	}
}
