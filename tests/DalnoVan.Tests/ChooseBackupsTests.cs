/*
 * Tests the Choose Backups window by queueing a handler with Ui.Answer that runs once the client's
 * menu item opens it. The handler finds the window's tree and checks nodes through the view's
 * private BeforeCheck handler. It then reads check states and presses Apply or Cancel, and the
 * answers queued after it go to the dialogs that follow. node walks down the tree from its root,
 * expanding each level through BeforeExpand and matching children by the path in their tag. One
 * test points XDG_CONFIG_HOME into the files, so the starting value is kept in a field and put
 * back in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DalnoVan.MiscControls;
using FrontEnd_DotNet;
using SafetyNet;
using Xunit;

namespace DalnoVan.Tests
{
	/// <summary>
	/// The Choose Backups window, opened from the client's menu: checking and unchecking folders in
	/// its tree, the count of the files chosen, backup-set properties, Apply and Cancel.
	/// </summary>
	public class ChooseBackupsTests : IDisposable
	{
		private readonly string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
		private string files;
		private string location;
		private ChooseBackupsTreeView view;
		private SpecialTreeView tree;

		private Engine engine
		{
			get { return Client.Form.actor; }
		}

		/// <summary>
		/// Starts the client with some files and a location, the files backed up when wanted.
		/// </summary>
		private void start(bool backedUp)
		{
			files = Client.NewFiles("docs/a.txt", "settings/x.conf", "b.txt");
			Client.Start(true);
			location = Helpers.NewFolder();
			Assert.Null(engine.AddLocalLocation(location, "Stick", 42, true));
			if (backedUp)
			{
				engine.AddToBackupSets(files);
				// Waits until the whole folder reports fully backed up, failing once the limit of
				// 30 passes.
				Assert.True(Helpers.WaitFor(() => engine.Level(files) == BackedUpLevel.FULLY_BACKED_UP, 30));
			}
		}

		/// <summary>
		/// The copies of a file that the location folder holds.
		/// </summary>
		private string[] copies(string name)
		{
			// The location stores a file's copies under names that start with the file's name.
			return Directory.GetFiles(location, name + "*", SearchOption.AllDirectories);
		}

		public void Dispose()
		{
			Client.Stop();
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
		}

		/// <summary>
		/// Opens the window from the menu and does the work in it; the answers go to the dialogs
		/// that the work opens.
		/// </summary>
		private void choose(Action<Form> work, params object[] answers)
		{
			// The window's handler goes first so it answers the window itself. The other answers
			// follow in the order their dialogs open.
			List<object> all = new List<object> { (Action<Form>)(form =>
			{
				view = Helpers.Get<ChooseBackupsTreeView>(form, "chooseBackupsTreeView");
				tree = Helpers.Get<SpecialTreeView>(view, "treeView1");
				work(form);
			}) };
			all.AddRange(answers);
			Ui.Answer(all.ToArray());
			Ui.Run(() => Helpers.Get<ToolStripMenuItem>(Client.Form, "chooseBackupsMenuItem").PerformClick());
		}

		/// <summary>
		/// The tree's node of a path, expanded down to it from the root folder as a user does.
		/// </summary>
		private TreeNode node(string path)
		{
			// For "/tmp/x" the split gives "", "tmp", "x". The empty first part maps to the "/"
			// node without expanding. "tmp" expands that node and matches "/tmp", and "x" matches
			// "/tmp/x". If a name matches no child, the deepest match found so far is returned.
			TreeNode found = tree.Nodes[0];
			string at = "";
			foreach (string name in path.Split('/'))
			{
				if (at != "")
					Helpers.Call(view, "treeView1_BeforeExpand", null, new TreeViewCancelEventArgs(found, false, TreeViewAction.Expand));
				at = at == "" ? "/" : Path.Combine(at, name);
				foreach (TreeNode child in found.Nodes)
				{
					if (((BVItem)child.Tag).path == at)
						found = child;
				}
			}
			return found;
		}

		private void check(TreeNode node)
		{
			// Sent as a mouse action, the event makes the view toggle the node as a user's click
			// does.
			Helpers.Call(view, "treeView1_BeforeCheck", null, new TreeViewCancelEventArgs(node, false, TreeViewAction.ByMouse));
		}

		private CheckState state(string path)
		{
			return tree.GetState(node(path));
		}

		private static void click(Form form, string button)
		{
			Ui.findButton(form, button).PerformClick();
		}

		[Fact]
		public void CheckingAFolderAddsItLeavingOutTheSystemFoldersTheUserSays()
		{
			start(false);
			// Under Mono the application data folder, one of the system folders, is XDG_CONFIG_HOME
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(files, "settings"));
			bool spinning = false;
			string count = null;
			CheckState[] states = null;
			choose(form =>
			{
				check(node(files));
				PictureBox spinner = Helpers.Get<PictureBox>(form, "spinnerPicture");
				spinning = spinner.Visible;
				// Waits up to 30 seconds for the spinner to hide once counting ends. Messages are
				// pumped because the handler itself runs on the UI thread.
				for (DateTime end = DateTime.Now.AddSeconds(30); spinner.Visible && DateTime.Now < end; Thread.Sleep(20))
					Application.DoEvents();
				count = Helpers.Get<Label>(form, "fileCountLabel").Text;
				states = new[] { tree.GetState(tree.Nodes[0]), state(files), state(Path.Combine(files, "docs")), state(Path.Combine(files, "settings")) };
				click(form, "Apply");
			}, "Remove System Folder", "OK");
			Assert.Contains("system folder for backup: \n\n\"" + Path.Combine(files, "settings") + "\"", Ui.Shown[1]);
			Assert.Contains("New backups added", Ui.Shown[2]);
			Assert.True(spinning);
			// Two files are counted, docs/a.txt and b.txt, as settings is left out.
			Assert.Equal("2 (1 KB)", count);
			// The root and files are partly chosen because settings is unchecked under files.
			Assert.Equal(new[] { CheckState.Indeterminate, CheckState.Indeterminate, CheckState.Checked, CheckState.Unchecked }, states);
			Assert.Equal(files, engine.BackupSets[0].Path);
			Assert.Equal(new[] { Path.Combine(files, "settings") }, engine.BackupSets[0].Exclusions);
		}

		[Fact]
		public void UncheckingRemovesAFolderOnceTheUserAgrees()
		{
			start(true);
			CheckState before = CheckState.Unchecked;
			CheckState[] after = null;
			int keptOnCancel = -1;
			choose(form =>
			{
				before = state(files);
				check(node(Path.Combine(files, "docs")));
				after = new[] { state(files), state(Path.Combine(files, "docs")) };
				click(form, "Apply");
				// The first Apply was cancelled at the removal question, so no exclusion has been
				// made yet.
				keptOnCancel = engine.BackupSets[0].Exclusions.Count;
				click(form, "Apply");
			}, "Cancel", "Remove Backups");
			Assert.Equal(CheckState.Checked, before);
			Assert.Equal(new[] { CheckState.Indeterminate, CheckState.Unchecked }, after);
			Assert.Equal(0, keptOnCancel);
			// Three texts were shown: the window and the removal question twice.
			Assert.Equal(3, Ui.Shown.Count);
			Assert.Contains("You have chosen to remove some backups", Ui.Shown[1]);
			Assert.Equal(new[] { Path.Combine(files, "docs") }, engine.BackupSets[0].Exclusions);
			Assert.Empty(copies("a.txt"));
			Assert.False(engine.ContainsBackups(Path.Combine(files, "docs")));
			Assert.Single(copies("b.txt"));
		}

		[Fact]
		public void CheckingMyComputerWarnsFirstAndCancelDropsTheChanges()
		{
			start(false);
			CheckState[] states = null;
			choose(form =>
			{
				// Checking the root warns, and the queued Cancel leaves it unchecked.
				check(tree.Nodes[0]);
				CheckState root = tree.GetState(tree.Nodes[0]);
				check(node(files));
				CheckState chosen = state(files);
				// Cancel drops the check on files, which reads unchecked again afterwards.
				click(form, "Cancel");
				states = new[] { root, chosen, state(files) };
			}, "Cancel");
			Assert.Contains("not recommended that you backup the entire computer", Ui.Shown[1]);
			Assert.Equal(new[] { CheckState.Unchecked, CheckState.Checked, CheckState.Unchecked }, states);
			Assert.Empty(engine.BackupSets);
		}

		[Fact]
		public void PropertiesOfABackedUpFolderSetItsGroup()
		{
			start(true);
			BackupGroup.ID work = engine.AddGroup("Work");
			string offered = null;
			choose(form =>
			{
				ContextMenuStrip menu = Helpers.Get<ContextMenuStrip>(view, "contextMenuStrip");
				tree.SelectedNode = node(Path.Combine(files, "docs"));
				Helpers.Call(view, "contextMenuStrip_Opening", null, new CancelEventArgs());
				// docs is not a backup set itself, so the first menu item offers no properties.
				offered = menu.Items[0].Text;
				tree.SelectedNode = node(files);
				Helpers.Call(view, "contextMenuStrip_Opening", null, new CancelEventArgs());
				menu.Items[0].PerformClick();
				click(form, "Apply");
			}, (Action<Form>)(properties =>
			{
				// Index 1 is the group added above, as the last check expects.
				Helpers.Get<ComboBox>(properties, "groupCombo").SelectedIndex = 1;
				click(properties, "OK");
			}));
			Assert.Equal("(Can only change properties on backed up folders)", offered);
			Assert.Contains(files, Ui.Shown[1]);
			Assert.Equal(2, Ui.Shown.Count);
			Assert.Equal((int)work, engine.BackupSets[0].Group);
		}
	}
}
