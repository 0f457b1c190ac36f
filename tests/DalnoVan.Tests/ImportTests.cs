/*
 * Runs the client in the test process and drives both import dialogs from the main window's menu.
 * import queues one answer that runs the test's use of the dialog and then closes the dialog if it
 * is still open, followed by answers for the dialogs that come after it, such as the folder
 * chooser and the result message. It then clicks the menu item on the UI thread. choose answers a
 * folder chooser by setting the path on the FolderBrowserDialog kept in the chooser form. Ui.Shown
 * lists the dialogs in order, so with a chooser in between the result message is the third.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FrontEnd_DotNet;
using SafetyNet;
using Xunit;

namespace DalnoVan.Tests
{
	/// <summary>
	/// Importing backups from the main window's menu, from the client's start: the user's own
	/// backups found in a folder (after a reinstall), and other users' backups kept for buddies.
	/// </summary>
	public class ImportTests : IDisposable
	{
		private static Engine engine
		{
			get { return Client.Form.actor; }
		}

		public void Dispose()
		{
			Client.Stop();
		}

		/// <summary>
		/// A location folder that holds this account's backups of the files.
		/// </summary>
		private static string backUp(string files)
		{
			// Waits until c.txt is backed up, so the folder holds backups before it is returned;
			// the files given must include c.txt.
			string stick = Helpers.NewFolder();
			Assert.Null(engine.AddLocalLocation(stick, "Stick", 42, true));
			engine.AddToBackupSets(files);
			Assert.True(Helpers.WaitFor(() => engine.ContainsBackups(Path.Combine(files, "c.txt")), 30));
			return stick;
		}

		/// <summary>
		/// Opens the import dialog from the menu, uses it (closing it should that fail) and answers
		/// the dialogs that follow.
		/// </summary>
		private static void import(string menuItem, Action<Form> use, params object[] answers)
		{
			List<object> all = new List<object> { (Action<Form>)(dialog =>
			{
				// Closing the dialog in finally keeps a failing check from leaving it open.
				try { use(dialog); }
				finally { if (dialog.Visible) dialog.Close(); }
			}) };
			all.AddRange(answers);
			Ui.Answer(all.ToArray());
			Ui.Run(() => Helpers.Get<ToolStripMenuItem>(Client.Form, menuItem).PerformClick());
		}

		private static List<string> items(Form dialog)
		{
			List<string> texts = new List<string>();
			foreach (ListViewItem item in Helpers.Get<ListView>(dialog, "listView1").Items)
				texts.Add(item.SubItems.Count > 1 ? item.Text + " " + item.SubItems[1].Text : item.Text);
			return texts;
		}

		private static Button importButton(Form dialog)
		{
			return Helpers.Get<Button>(dialog, "button2");
		}

		private static void addAnother(Form dialog)
		{
			Helpers.Call(dialog, "addAnotherLink_LinkClicked", null, null);
		}

		private static Action<Form> choose(string folder)
		{
			return chooser =>
			{
				// The chooser form's private owner field holds the FolderBrowserDialog: setting
				// its path and the form's result to OK picks the folder.
				FolderBrowserDialog folders = (FolderBrowserDialog)chooser.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chooser);
				folders.SelectedPath = folder;
				chooser.DialogResult = DialogResult.OK;
			};
		}

		[Fact]
		public void MyBackupsAreImportedFromAnotherLocationAfterAReinstall()
		{
			string files = Client.NewFiles("docs/a.txt", "c.txt");
			Client.Start(true);
			string stick = backUp(files);
			// A second Start with a new data folder and the same account acts as a reinstall: the
			// engine no longer knows of the backups.
			Client.Start(true);
			Assert.False(engine.ContainsBackups(files));
			import("importMineMenuItem", dialog =>
			{
				Assert.Empty(items(dialog));
				Assert.False(importButton(dialog).Enabled);
				// No known location holds backups, so the list is empty and import is disabled
				// until "add another" picks the location folder.
				addAnother(dialog);
				Assert.Equal(new[] { stick }, items(dialog));
				Assert.True(importButton(dialog).Enabled);
				importButton(dialog).PerformClick();
			}, choose(stick), "OK");
			Assert.Contains("Your backups were successfully reloaded", Ui.Shown[2]);
			Assert.Equal(BackedUpLevel.FULLY_BACKED_UP, engine.Level(files));
			Assert.True(engine.ContainsBackups(Path.Combine(files, "docs", "a.txt")));
		}

		[Fact]
		public void OthersBackupsAreImportedReportingEachBuddysBytesOrError()
		{
			Client.Start(true);
			string stick = Helpers.NewFolder();
			Assert.Null(engine.AddLocalLocation(stick, "Stick", 42, true));
			// Other users' backups sit one subfolder per user under the location's backups folder:
			// one holds 3000 bytes, and the other is empty and blocked.
			string backups = Path.Combine(stick, Engine.BackupsFolderName);
			Directory.CreateDirectory(Path.Combine(backups, "bob", "docs"));
			File.WriteAllBytes(Path.Combine(backups, "bob", "docs", "x.dat"), new byte[3000]);
			Directory.CreateDirectory(Path.Combine(backups, "carol"));
			Assert.True(engine.Block("carol"));
			import("importOthersMenuItem", dialog =>
			{
				List<string> listed = items(dialog);
				listed.Sort(StringComparer.Ordinal);
				Assert.Equal(new[] { "bob " + Path.Combine(backups, "bob"), "carol " + Path.Combine(backups, "carol") }, listed);
				importButton(dialog).PerformClick();
			}, "OK");
			Assert.Contains("Imports partially successful", Ui.Shown[1]);
			// The 3000-byte file is reported as 2 KB.
			Assert.Contains("bob - Success. Imported 2 KB of backups", Ui.Shown[1]);
			Assert.Contains("carol - Failed: carol is blocked. Imported 0 KB of backups", Ui.Shown[1]);
			Assert.True(File.Exists(Path.Combine(Engine.BuddiesBackupFolder, "bob", "docs", "x.dat")));
		}

		[Fact]
		public void TheImportButtonFollowsTheChecksAndRefreshSearchesAgain()
		{
			Client.Start(true);
			string first = Helpers.NewFolder(), second = Helpers.NewFolder();
			foreach (string folder in new[] { first, second })
				Directory.CreateDirectory(Path.Combine(folder, Engine.BackupsFolderName, Client.User));
			Assert.Null(engine.AddLocalLocation(first, "First", 42, true));
			import("importMineMenuItem", dialog =>
			{
				ListView list = Helpers.Get<ListView>(dialog, "listView1");
				Assert.Equal(new[] { first }, items(dialog));
				Assert.True(importButton(dialog).Enabled);
				// Unchecking the only row disables import.
				list.Items[0].Checked = false;
				Assert.False(importButton(dialog).Enabled);
				// A location added while the dialog is open shows only after refresh.
				Assert.Null(engine.AddLocalLocation(second, "Second", 42, true));
				Helpers.Call(dialog, "refreshLink_LinkClicked", null, null);
				Assert.Equal(new[] { first, second }, items(dialog));
				Assert.True(importButton(dialog).Enabled);
				list.Items[1].Checked = false;
				// The handler is called directly because both rows are unchecked and the button is
				// disabled.
				Helpers.Call(dialog, "button2_Click", null, EventArgs.Empty);
			}, "OK");
			Assert.Equal("DalnoVan: No backups were chosen to be imported.", Ui.Shown[1].Trim());
		}

		[Fact]
		public void EachOfSeveralLocationsIsImportedInItsOwnStepAndFailuresAreListed()
		{
			string files = Client.NewFiles("c.txt");
			Client.Start(true);
			string stick = backUp(files), empty = Helpers.NewFolder();
			string busy = null;
			import("importMineMenuItem", dialog =>
			{
				// "Add another" is answered with the empty folder, so there are two locations: the
				// one with backups and the empty one.
				addAnother(dialog);
				// The engine's lock holds the first import back until its busy dialog is read
				object sync = Helpers.Get<object>(engine, "sync");
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 20 };
				timer.Tick += delegate
				{
					foreach (Form form in Application.OpenForms)
					{
						// busy being null makes the read and release happen only once.
						if (form is BusyDialog && busy == null)
						{
							busy = Helpers.Get<BusyPanel>(form, "busyPanel").messageLabel.Text;
							Monitor.Exit(sync);
						}
					}
				};
				Monitor.Enter(sync);
				timer.Start();
				importButton(dialog).PerformClick();
				timer.Dispose();
				// When no busy dialog was seen, the lock is released here so the engine isn't left
				// locked.
				if (busy == null)
					Monitor.Exit(sync);
			}, choose(empty), "OK");
			// Two locations make two steps.
			Assert.Equal("Step 1 of 2: Importing Backups", busy);
			Assert.Contains("Not all of the locations could be imported", Ui.Shown[2]);
			Assert.Contains("Failed to import data from " + empty + ": no backups of alice were found there", Ui.Shown[2]);

			import("importMineMenuItem", dialog =>
			{
				// With only the empty folder chosen, no location imports, and the message changes
				// to the one for total failure.
				Helpers.Get<ListView>(dialog, "listView1").Items[0].Checked = false;
				addAnother(dialog);
				importButton(dialog).PerformClick();
			}, choose(empty), "OK");
			Assert.Contains("The data could not imported", Ui.Shown[2]);
		}
	}
}
