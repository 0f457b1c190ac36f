/*
 * Drives the Backups page of a running client through its private controls and handlers, which
 * Helpers reaches by name, and runs every touch of a control on the UI thread through Ui.Run. Each
 * test first calls start. It makes a small tree of files, starts the client and opens the page,
 * adds a local folder location and, when asked, backs the files up and waits for the engine to
 * hold them. It then navigates to the files' folder. A test that meets a dialog or message box
 * queues its answers with Ui.Answer before the click that opens it, and reads the texts shown from
 * Ui.Shown afterwards. Dispose stops the client, and xUnit builds a new instance for each test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FrontEnd_DotNet;
using SafetyNet;
using SafetyNet.BackupSets;
using Xunit;

namespace DalnoVan.Tests
{
	/// <summary>
	/// The Backups page, from the client's start: browsing, backing up, restoring and removing.
	/// </summary>
	public class BackupsViewTests : IDisposable
	{
		private BackupsView view;
		private ListView list;
		private TreeView tree;
		/// <summary>
		/// Root folder of the files that start makes; the tests build every expected path from it.
		/// </summary>
		private string files;

		/// <summary>
		/// Read again on each use from the running client's form, so it always follows the client
		/// that start launched.
		/// </summary>
		private Engine engine
		{
			get { return Client.Form.actor; }
		}

		/// <summary>
		/// Starts the client with some files, backed up to a local folder location when wanted.
		/// </summary>
		private void start(bool backedUp)
		{
			// This gives a folder holding two files and one file at the root, so the top listing
			// is docs then c.txt.
			files = Client.NewFiles("docs/a.txt", "docs/b.jpg", "c.txt");
			MainForm form = Client.Start(true);
			view = Helpers.Get<BackupsView>(form, "backupsView");
			Ui.Run(() => Helpers.Get<TabControl>(form, "pages").SelectedTab = Helpers.Get<TabPage>(form, "backupsPage"));
			list = Helpers.Get<ListView>(view, "listView1");
			tree = Helpers.Get<TreeView>(view, "treeView1");
			// The test expects null back from adding the location; any other result fails start.
			Assert.Null(engine.AddLocalLocation(Helpers.NewFolder(), "Stick", 42, true));
			if (backedUp)
			{
				engine.AddToBackupSets(files);
				// Backing up runs in the background, so this polls until a nested file and a root
				// file both have backups. It fails once the limit of 30 passes.
				Assert.True(Helpers.WaitFor(() => engine.ContainsBackups(Path.Combine(files, "docs", "b.jpg")) && engine.ContainsBackups(Path.Combine(files, "c.txt")), 30));
			}
			// Every test begins its listing in the files' folder.
			go(files);
		}

		public void Dispose()
		{
			Client.Stop();
		}

		/// <summary>
		/// Calls the view's private navigate. An empty string goes to the top level, whose listing
		/// holds the root "/".
		/// </summary>
		private void go(string folder)
		{
			Ui.Run(() => Helpers.Call(view, "navigate", folder));
		}

		/// <summary>
		/// Returns the list's item texts in display order, read on the UI thread.
		/// </summary>
		private List<string> listed()
		{
			return Ui.Run(() =>
			{
				List<string> names = new List<string>();
				foreach (ListViewItem item in list.Items)
					names.Add(item.Text);
				return names;
			});
		}

		private void click(string button)
		{
			Ui.Run(() => Helpers.Get<ToolStripButton>(view, button).PerformClick());
		}

		/// <summary>
		/// Invokes a private event handler by name with a null sender and null arguments.
		/// </summary>
		private void handle(string handler)
		{
			Ui.Run(() => Helpers.Call(view, handler, null, null));
		}

		/// <summary>
		/// Reads the view's private field for the folder it shows.
		/// </summary>
		private string currentDir
		{
			get { return Ui.Run(() => Helpers.Get<string>(view, "currentDir")); }
		}

		/// <summary>
		/// Selects list items by name with the list focused, as a user's click does.
		/// </summary>
		private void select(params string[] names)
		{
			// After the engine's scans and the page's refresh for the changes they found, which
			// list the folder again
			Ui.Pump(300);
			// The form's queue of file changes must be empty as well as the engine idle. Otherwise
			// a pending refresh could rebuild the list and drop the selection made below.
			Assert.True(Helpers.WaitFor(() => !engine.Busy && Ui.Run(() => MainForm.fileChanges.Count == 0), 30));
			Ui.Pump(600);
			Ui.Run(() =>
			{
				list.Focus();
				// Every item is set, so any earlier selection outside names is cleared, and names
				// that aren't listed are ignored.
				foreach (ListViewItem item in list.Items)
					item.Selected = new List<string>(names).Contains(item.Text);
			});
		}

		/// <summary>
		/// Answers the restore options: the files go to that folder.
		/// </summary>
		private static Action<Form> restoreTo(string folder)
		{
			// The handler is queued with Ui.Answer and runs when the restore options open. It
			// picks the folder option, types the path and confirms.
			return dialog =>
			{
				Helpers.Get<RadioButton>(dialog, "folderRadio").Checked = true;
				Helpers.Get<TextBox>(dialog, "folderTextBox").Text = folder;
				Ui.findButton(dialog, "OK").PerformClick();
			};
		}

		[Fact]
		public void BrowsingGoesThroughMyComputerAndFoldersWithBackForwardAndUp()
		{
			start(false);
			Ui.Run(() => Assert.Equal("My Computer", tree.Nodes[0].Text));
			Assert.Equal(new[] { "docs", "c.txt" }, listed());
			// The double-click handler acts on the selected item, so docs is selected first.
			select("docs");
			handle("listView1_DoubleClick_1");
			Assert.Equal(Path.Combine(files, "docs"), currentDir);
			Assert.Equal(new[] { "a.txt", "b.jpg" }, listed());

			// The history is files then docs. Back returns to files, forward goes to docs again,
			// and up goes from docs to its parent, files.
			click("backButton");
			Assert.Equal(files, currentDir);
			click("forwardButton");
			Assert.Equal(Path.Combine(files, "docs"), currentDir);
			click("upButton");
			Assert.Equal(files, currentDir);
			// The top level lists the root folder.
			go("");
			Assert.Contains("/", listed());

			click("showDetailsBut");
			Ui.Run(() => Assert.Equal(View.Details, list.View));
			click("showTilesBut");
			Ui.Run(() => Assert.Equal(View.LargeIcon, list.View));
		}

		[Fact]
		public void NavigatingAfterGoingBackDropsTheForwardHistory()
		{
			start(false);
			go(Path.Combine(files, "docs"));
			click("backButton");
			// Navigating while back in history clears the forward steps, so forward disables. The
			// back history keeps files, so back still returns there.
			go("");
			Ui.Run(() => Assert.False(Helpers.Get<ToolStripButton>(view, "forwardButton").Enabled));
			click("backButton");
			Assert.Equal(files, currentDir);
		}

		[Fact]
		public void ColumnSortingKeepsFoldersBeforeFiles()
		{
			start(false);
			// The folder is named to sort after the file by name, so only the folders-first rule
			// can put it ahead.
			ListViewItem folder = new ListViewItem("zeta") { Tag = new BVItem { isFolder = true, name = "zeta" } };
			ListViewItem file = new ListViewItem("alpha") { Tag = new BVItem { isFolder = false, name = "alpha" } };
			BackupsView.Sorter sorter = new BackupsView.Sorter();
			Assert.True(sorter.Compare(folder, file) < 0);
			// With descending order the comparison flips, and folders then come after files.
			sorter.bAscending = false;
			Assert.True(sorter.Compare(folder, file) > 0);

			// Clicking the first column on the shown folder reverses the order from docs, c.txt to
			// c.txt, docs. The column's header gets a marker at its end.
			Ui.Run(() => Helpers.Call(view, "listView1_ColumnClick", null, new ColumnClickEventArgs(0)));
			Assert.Equal(new[] { "c.txt", "docs" }, listed());
			Ui.Run(() => Assert.EndsWith("\u25bc", list.Columns[0].Text));
		}

		[Fact]
		public void TheStatusPanelCountsTheSelectionsFilesByLevel()
		{
			start(true);
			select("docs", "c.txt");
			Ui.Run(() =>
			{
				Helpers.Call(view, "updateStatusPanel");
				Assert.Equal("2 items", Helpers.Get<Label>(view, "selectedItemName").Text);
				Assert.Equal("3 files", Helpers.Get<Label>(view, "selectedItemCount").Text);
				// All three files (a.txt and b.jpg in docs, and c.txt) are fully backed up, giving
				// 3/3.
				Assert.Equal("3/3 (100%)", Helpers.Get<Label>(view, "fullPercent").Text);
				Assert.Same(BBIcons.statusIconFully16, Helpers.Get<PictureBox>(view, "selectedItemFullyIcon").Image);
				Assert.True(shown("selectedItemName") && shown("selectedItemCount") && shown("restoreBackupsLink") && shown("deleteBackupsLink"));

				// A click on the folder's node in the tree, which shows the folder shown in the list
				tree.Focus();
				Helpers.Call(view, "treeView1_AfterSelect", tree, new TreeViewEventArgs(tree.SelectedNode, TreeViewAction.ByMouse));
				// Once the tree's node is chosen, the panel names the folder itself rather than
				// counting items, yet still counts the same three files.
				Assert.Equal(Path.GetFileName(files), Helpers.Get<Label>(view, "selectedItemName").Text);
				Assert.Equal("3 files", Helpers.Get<Label>(view, "selectedItemCount").Text);
				Assert.True(shown("selectedItemName") && shown("selectedItemCount") && shown("restoreBackupsLink") && shown("deleteBackupsLink"));
			});

			// A fresh folder outside any backup set, selected in its parent's listing, shows the
			// not-backed-up text and the link to add it.
			string other = Helpers.NewFolder();
			go(Path.GetDirectoryName(other));
			select(Path.GetFileName(other));
			Ui.Run(() =>
			{
				Assert.Equal("Not backed up.", Helpers.Get<Label>(view, "label1").Text);
				Assert.True(shown("selectedItemName") && shown("label1") && shown("addToBackupsLink"));
			});
		}

		/// <summary>
		/// Whether the control's middle shows in the status panel, and not under its inner panel unless
		/// it is one of the inner panel's own.
		/// </summary>
		private bool shown(string name)
		{
			Control control = Helpers.Get<Control>(view, name), panel = Helpers.Get<Control>(view, "panel1"), inner = Helpers.Get<Control>(view, "statusInnerPanel");
			Rectangle bounds = control.RectangleToScreen(control.ClientRectangle);
			// Screen coordinates let controls in different parents be compared. For example, a 100
			// by 20 control at screen (10, 40) has its middle at (60, 50).
			Point middle = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
			// A control from another parent whose middle lies under the inner panel counts as
			// hidden behind it.
			return control.Visible && panel.RectangleToScreen(panel.ClientRectangle).Contains(middle)
				&& (control.Parent == inner || !inner.RectangleToScreen(inner.ClientRectangle).Contains(middle));
		}

		[Fact]
		public void BackedUpLevelsHaveTheirOverlayAndColour()
		{
			// The overlay indices are read from a list built on its own, outside the view.
			FileSystemList fileSystem = new FileSystemList(FileSystemList.Mode.BACKUPS_VIEW_ALL, false, null);
			start(false);
			Assert.Equal((byte)2, fileSystem.getIconOverlayIndex(BackedUpLevel.FULLY_BACKED_UP));
			Assert.Equal((byte)1, fileSystem.getIconOverlayIndex(BackedUpLevel.MINIMALLY_BACKED_UP));
			Assert.Equal((byte)0, fileSystem.getIconOverlayIndex(BackedUpLevel.NOT_BACKED_UP));
			// getColour is private, so it is called by name, and its boxed result is compared.
			Assert.Equal(System.Drawing.Color.Green, Helpers.Call(view, "getColour", BackedUpLevel.FULLY_BACKED_UP));
			Assert.Equal(System.Drawing.Color.Orange, Helpers.Call(view, "getColour", BackedUpLevel.MINIMALLY_BACKED_UP));
			Assert.Equal(System.Drawing.Color.Red, Helpers.Call(view, "getColour", BackedUpLevel.NOT_BACKED_UP));
		}

		[Fact]
		public void BackingUpSelectedItemsAsksAddsThemAndSaysSo()
		{
			start(false);
			select("docs");
			// The first answer confirms the question and the second closes the result box.
			// Shown[0] is the question and Shown[1] is the result.
			Ui.Answer("Backup", "OK");
			handle("backupToolStripMenuItem_Click");
			Assert.True(engine.IsInBackupSets(Path.Combine(files, "docs")));
			Assert.Contains("Are you sure you want to backup", Ui.Shown[0]);
			Assert.Contains("New backups added", Ui.Shown[1]);

			// Only docs was added, so c.txt's parent folder is not in a backup set, and the result
			// box says why it was refused.
			select("c.txt");
			Ui.Answer("Backup", "OK");
			handle("backupToolStripMenuItem_Click");
			Assert.False(engine.IsInBackupSets(Path.Combine(files, "c.txt")));
			Assert.Contains("a parent folder isn't added", Ui.Shown[1]);
		}

		[Fact]
		public void EachAddResultIsReported()
		{
			start(false);
			// Null marks the results that show no box. Each other result maps to a piece of text
			// its message must hold.
			Dictionary<AddResult, string> messages = new Dictionary<AddResult, string>
			{
				{ AddResult.ADDED, null },
				{ AddResult.ALREADY_EXISTS, null },
				{ AddResult.DOESNT_EXIST, "as it no longer exists" },
				{ AddResult.NOT_READABLE, "you don't have permission to read it" },
				{ AddResult.PROTECTED_PATH, "it is a hidden or system file" },
				{ AddResult.PARENT_FOLDER_NOT_IN_BACKUP_SETS, "a parent folder isn't added" },
				{ AddResult.DUPLICATE_BACKING_UP_LOCATION, "another backup set in control of it" },
			};
			foreach (KeyValuePair<AddResult, string> message in messages)
			{
				// One OK is queued for each result, and only results that show a box use it.
				Ui.Answer("OK");
				Ui.Run(() => BackupsView.checkAddBackupSetResult(message.Key, "/some/path"));
				if (message.Value == null)
					Assert.Empty(Ui.Shown);
				else
					Assert.Contains(message.Value, Ui.Shown[0]);
			}
		}

		[Fact]
		public void RestoringSelectedItemsPutsThemInTheChosenFolderAndShowsWhatFailed()
		{
			start(true);
			string target = Helpers.NewFolder();
			select("docs");
			Ui.Answer(restoreTo(target));
			handle("recoverFilesToolStripMenuItem1_Click");
			// The restored text must equal what was written into the file when start made it.
			Assert.Equal("contents of docs/a.txt", File.ReadAllText(Path.Combine(target, "docs", "a.txt")));

			string blocked = Helpers.NewFolder();
			// A plain file named docs in the target stops the docs folder from being made, so the
			// files under it fail. The queued OK closes the report.
			File.WriteAllText(Path.Combine(blocked, "docs"), "a file where the folder goes");
			Ui.Answer(restoreTo(blocked), "OK");
			handle("restoreBackupsLink_LinkClicked");
			Assert.Contains("Not all files were restored", Ui.Shown[1]);
			// The report names each source file that failed.
			Assert.Contains(Path.Combine(files, "docs", "a.txt"), Ui.Shown[1]);
		}

		[Fact]
		public void RestoringAsksFirstWhenNotEveryLocationIsKnown()
		{
			start(true);
			// A buddy that has not synchronised makes the restore ask first. Cancel stops there,
			// so only that question is shown.
			Assert.Null(engine.AddBuddy("bob", "Bob", 3));
			select("c.txt");
			Ui.Answer("Cancel");
			handle("recoverFilesToolStripMenuItem1_Click");
			Assert.Single(Ui.Shown);
			Assert.Contains("hasn't synchronised with all of your buddies", Ui.Shown[0]);
		}

		[Fact]
		public void AFilesVersionIsRestoredFromItsVersionsDialog()
		{
			start(true);
			string target = Helpers.NewFolder();
			File.WriteAllText(Path.Combine(files, "c.txt"), "second version");
			// The new content plus a modified time a minute ahead makes the rescan record a second
			// version, which the wait checks for.
			File.SetLastWriteTime(Path.Combine(files, "c.txt"), DateTime.Now.AddMinutes(1));
			engine.Rescan();
			Assert.True(Helpers.WaitFor(() => engine.Versions(Path.Combine(files, "c.txt")).Count == 2, 30));
			select("c.txt");
			// The first handler answers the versions dialog and the second answers the folder
			// chooser it opens.
			Ui.Answer(
				(Action<Form>)(versions =>
				{
					Helpers.Get<ListView>(versions, "listView1").Items[0].Selected = true;
					Ui.findButton(versions, "Restore...").PerformClick();
				}),
				(Action<Form>)(chooser =>
				{
					// The chooser form holds its folder browser in a private owner field. Setting
					// that path and the form's result does what a user's pick would.
					FolderBrowserDialog folders = (FolderBrowserDialog)chooser.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(chooser);
					folders.SelectedPath = target;
					chooser.DialogResult = DialogResult.OK;
				}));
			handle("openToolStripMenuItem_Click");
			Assert.Equal("second version", File.ReadAllText(Path.Combine(target, "c.txt")));
		}

		[Fact]
		public void RemovingBackupsAsksFirstAndWaitsForWorkInProgress()
		{
			start(true);
			select("docs");
			Ui.Answer("Remove Backups");
			handle("deleteBackupsContext_Click");
			Assert.False(engine.ContainsBackups(Path.Combine(files, "docs")));
			Assert.True(engine.ContainsBackups(Path.Combine(files, "c.txt")));

			// With this shared flag set, the view refuses the removal with a message. It is
			// cleared right after the handler, before any assert can fail and leave it set for
			// later tests.
			Module1.anotherOperationBeingProcessed = 1;
			select("c.txt");
			Ui.Answer("OK");
			handle("deleteBackupsLink_LinkClicked");
			Module1.anotherOperationBeingProcessed = 0;
			Assert.Contains("Work already in progress", Ui.Shown[0]);
			Assert.True(engine.ContainsBackups(Path.Combine(files, "c.txt")));
		}

		[Fact]
		public void RemovingBackupsWithAnExtensionIgnoresItFromThenOn()
		{
			start(true);
			go(Path.Combine(files, "docs"));
			select("b.jpg");
			Ui.Answer("Remove Backups");
			// Removing with the extension also adds it to the engine's ignored extensions, and the
			// question names the extension.
			handle("ignoreExtensionContext_Click");
			Assert.Contains("with the extension \".jpg\"", Ui.Shown[0]);
			Assert.False(engine.ContainsBackups(Path.Combine(files, "docs", "b.jpg")));
			Assert.Contains(".jpg", engine.IgnoredExtensions);
		}

		[Fact]
		public void ChangedFilesRefreshTheFolderShown()
		{
			start(true);
			File.WriteAllText(Path.Combine(files, "new.txt"), "new");
			engine.Rescan();
			// The rescan reports the new file, and the page lists the folder again without
			// navigation.
			Assert.True(Helpers.WaitFor(() => listed().Contains("new.txt"), 30));
		}

		[Fact]
		public unsafe void ExplorersSelectionIsRemovedOrRestored()
		{
			start(true);
			string a = Path.Combine(files, "docs", "a.txt");
			// The selection of docs and c.txt is built before a.txt is deleted, and is used after
			// the rollback for the delete.
			helper.SelectedPathList* selection = helper.ShellSelection.Create(new[] { Path.Combine(files, "docs"), Path.Combine(files, "c.txt") });
			File.Delete(a);
			Ui.Answer("OK");
			// Rolling back restores the deleted file from its backup; the queued OK closes the box
			// it shows.
			Ui.Run(() => WindowsInterfaceHelper.instance().shellRollback(helper.ShellSelection.Create(new[] { a })));
			Assert.Equal("contents of docs/a.txt", File.ReadAllText(a));

			Ui.Answer("Remove Backups");
			// Deleting through the shell selection removes the backups of both items, so none
			// remain under the files' folder.
			Ui.Run(() => WindowsInterfaceHelper.instance().shellDelete(selection));
			Assert.False(engine.ContainsBackups(files));
		}
	}
}
