/*
 * The list of backup sets on the home page: each set's folder with its icon and its backup group,
 * from the engine (or from a change set when given one), refreshed when the engine changes.
 * Double-clicking a set, or Properties on its menu, opens showBackupProperties: a small dialog with
 * the set's folder, its backup group and the items left out of it. A new group goes into the
 * change set when there is one, otherwise to the engine at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet
{
	public class BackupSetsUI : UserControl
	{
		private ListView listView;
		private ColumnHeader folderColumn;
		private ColumnHeader groupColumn;
		private ContextMenuStrip contextMenu;
		private ToolStripMenuItem propertiesMenuItem;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// When this is null, the list and the properties dialog read and write the engine
		/// directly. Otherwise both use this change set's sets.
		/// </summary>
		private BackupChangesManager changes;
		/// <summary>
		/// The sets and groups the list shows, so it is only rebuilt when they change.
		/// </summary>
		private string shown;

		public BackupSetsUI(BackupChangesManager changes)
		{
			this.changes = changes;
			DotNetUtils.setupControl(this);
			InitializeComponent();
			// The image list must be in place before refreshList adds items, because items refer
			// to it by icon index.
			listView.SmallImageList = SystemIconList.Instance.getImageList();
			// Dispose removes this handler; without that, the engine would keep calling into a
			// disposed control.
			Engine.Instance.Changed += engineChanged;
			refreshList();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.listView = new System.Windows.Forms.ListView();
			this.folderColumn = new System.Windows.Forms.ColumnHeader();
			this.groupColumn = new System.Windows.Forms.ColumnHeader();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.propertiesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this.folderColumn,
				this.groupColumn});
			this.listView.ContextMenuStrip = this.contextMenu;
			this.listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView.FullRowSelect = true;
			this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView.HideSelection = false;
			this.listView.MultiSelect = false;
			this.listView.Name = "listView";
			this.listView.TabIndex = 0;
			this.listView.UseCompatibleStateImageBehavior = false;
			this.listView.View = System.Windows.Forms.View.Details;
			this.listView.ItemActivate += new System.EventHandler(this.listView_ItemActivate);
			this.listView.Resize += new System.EventHandler(this.listView_Resize);
			// 
			// folderColumn
			// 
			this.folderColumn.Text = "Folder";
			this.folderColumn.Width = 400;
			// 
			// groupColumn
			// 
			this.groupColumn.Text = "Backup group";
			this.groupColumn.Width = 150;
			// 
			// contextMenu
			// 
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.propertiesMenuItem});
			this.contextMenu.Name = "contextMenu";
			this.contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_Opening);
			// 
			// propertiesMenuItem
			// 
			this.propertiesMenuItem.Name = "propertiesMenuItem";
			this.propertiesMenuItem.Text = "Properties";
			this.propertiesMenuItem.Click += new System.EventHandler(this.propertiesMenuItem_Click);
			// 
			// BackupSetsUI
			// 
			this.Controls.Add(this.listView);
			this.Name = "BackupSetsUI";
			this.Size = new System.Drawing.Size(400, 150);
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private unsafe List<BackupSetData> backupSets()
		{
			if (changes != null)
				return Module1.ChangesOf(changes.Changes).Sets;
			return Engine.Instance.BackupSets;
		}

		private static string groupName(List<GroupData> groups, int id)
		{
			// Any group id that has no match in groups is shown as "None".
			GroupData group = groups.Find(g => g.Id == id);
			return group == null ? "None" : group.Name;
		}

		private void refreshList()
		{
			List<BackupSetData> sets = backupSets();
			List<GroupData> groups = Engine.Instance.Groups;
			// The key has one line per set, such as "C:\A|Work\nD:\B|None\n". An equal key skips
			// the rebuild and keeps the selection. Only a change of path or group name triggers a
			// rebuild, not a folder appearing or vanishing.
			StringBuilder key = new StringBuilder();
			foreach (BackupSetData set in sets)
				key.Append(set.Path).Append('|').Append(groupName(groups, set.Group)).Append('\n');
			if (key.ToString() == shown)
				return;
			shown = key.ToString();

			listView.BeginUpdate();
			listView.Items.Clear();
			foreach (BackupSetData set in sets)
			{
				// An existing directory gets the folder icon. Anything else gets the icon looked
				// up by its file name, which covers files and missing folders.
				int icon = Directory.Exists(set.Path)
					? SystemIconList.Instance.getFolderIconIndex()
					: SystemIconList.Instance.getIconIndex(Path.GetFileName(set.Path));
				ListViewItem item = new ListViewItem(set.Path, icon);
				item.SubItems.Add(groupName(groups, set.Group));
				// openProperties reads the path back from Tag.
				item.Tag = set.Path;
				listView.Items.Add(item);
			}
			listView.EndUpdate();
		}

		private void engineChanged(object sender, EventArgs e)
		{
			// BeginInvoke queues refreshList on the control's thread, whatever thread raised the
			// event. It would throw before the handle exists or after disposal, hence the check.
			if (IsHandleCreated && !IsDisposed)
				BeginInvoke(new MethodInvoker(refreshList));
		}

		private void openProperties()
		{
			if (listView.SelectedItems.Count == 0)
				return;
			// A true result means a group changed, so the key differs and refreshList rebuilds.
			if (showBackupProperties((string)listView.SelectedItems[0].Tag, changes, FindForm()))
				refreshList();
		}

		private void listView_ItemActivate(object sender, EventArgs e)
		{
			openProperties();
		}

		private void propertiesMenuItem_Click(object sender, EventArgs e)
		{
			openProperties();
		}

		private void contextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The menu does not open at all when nothing is selected.
			e.Cancel = listView.SelectedItems.Count == 0;
		}

		private void listView_Resize(object sender, EventArgs e)
		{
			// The folder column takes whatever the group column, a scroll bar and 4 pixels leave,
			// but never less than 100. For example, 600 - 150 - 17 - 4 = 429.
			folderColumn.Width = Math.Max(100, listView.ClientSize.Width - groupColumn.Width - SystemInformation.VerticalScrollBarWidth - 4);
		}

		/// <summary>
		/// Shows the properties of the backup set that holds path. With changes the new group goes
		/// into that change set, otherwise to the engine at once. True when something changed.
		/// </summary>
		public static unsafe bool showBackupProperties(string path, BackupChangesManager changes, Form owner)
		{
			List<BackupSetData> sets = changes != null ? Module1.ChangesOf(changes.Changes).Sets : Engine.Instance.BackupSets;
			string separator = Path.DirectorySeparatorChar.ToString();
			// Matches the set's own path or anything under it. Set "C:\Docs" matches
			// "C:\Docs\a.txt" but not "C:\Docs2\a.txt", because a separator is appended. Trimming
			// first keeps "C:\" from becoming "C:\\". The first match in list order wins.
			BackupSetData set = sets.Find(s => s.Path == path
				|| path.StartsWith(s.Path.TrimEnd(Path.DirectorySeparatorChar) + separator, StringComparison.Ordinal));
			if (set == null)
				return false;

			int group;
			using (BackupPropertiesDialog dialog = new BackupPropertiesDialog(set, Engine.Instance.Groups))
			{
				// Cancel, or an unchanged group, writes nothing and reports false.
				if (dialog.ShowDialog(owner) != DialogResult.OK || dialog.Group == set.Group)
					return false;
				group = dialog.Group;
			}
			if (changes != null)
				set.Group = group;
			else
				Engine.Instance.SetGroup(set.Path, (BackupGroup.ID)group);
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Engine.Instance.Changed -= engineChanged;
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// The properties of one backup set: its folder, its backup group and what is left out of it.
	/// </summary>
	internal class BackupPropertiesDialog : Form
	{
		private PictureBox folderPicture;
		private Label folderLabel;
		private Label groupLabel;
		private ComboBox groupCombo;
		private Label excludedLabel;
		private ListBox excludedList;
		private Button okButton;
		private Button cancelButton;

		private List<GroupData> groups;

		/// <summary>
		/// The groups are kept so that Group can map a combo index back to an id: index 0 is "None"
		/// and index i is groups[i-1].
		/// </summary>
		public BackupPropertiesDialog(BackupSetData set, List<GroupData> groups)
		{
			this.groups = groups;
			DotNetUtils.setupForm(this);
			InitializeComponent();
			DotNetUtils.fontMakeBold(folderLabel);
			folderPicture.Image = Directory.Exists(set.Path)
				? SystemIconList.Instance.getFolderImageLarge()
				: SystemIconList.Instance.getImageLarge(set.Path);
			folderLabel.Text = set.Path;
			groupCombo.Items.Add("None");
			groupCombo.SelectedIndex = 0;
			foreach (GroupData group in groups)
			{
				groupCombo.Items.Add(group.Name);
				// If no group has the set's id, the combo stays on "None".
				if (group.Id == set.Group)
					groupCombo.SelectedIndex = groupCombo.Items.Count - 1;
			}
			foreach (string excluded in set.Exclusions)
				excludedList.Items.Add(excluded);
		}

		/// <summary>
		/// The backup group chosen (BackupGroup.ID.NON_ID for none).
		/// </summary>
		public int Group
		{
			// With groups [Work id 3, Home id 7], picking "Home" (index 2) gives groups[1].Id = 7.
			// Index 0, or -1 for no selection, gives NON_ID.
			get { return groupCombo.SelectedIndex <= 0 ? (int)BackupGroup.ID.NON_ID : groups[groupCombo.SelectedIndex - 1].Id; }
		}

		private void InitializeComponent()
		{
			this.folderPicture = new System.Windows.Forms.PictureBox();
			this.folderLabel = new System.Windows.Forms.Label();
			this.groupLabel = new System.Windows.Forms.Label();
			this.groupCombo = new System.Windows.Forms.ComboBox();
			this.excludedLabel = new System.Windows.Forms.Label();
			this.excludedList = new System.Windows.Forms.ListBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.folderPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// folderPicture
			// 
			this.folderPicture.Location = new System.Drawing.Point(12, 12);
			this.folderPicture.Name = "folderPicture";
			this.folderPicture.Size = new System.Drawing.Size(32, 32);
			this.folderPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.folderPicture.TabStop = false;
			// 
			// folderLabel
			// 
			this.folderLabel.AutoEllipsis = true;
			this.folderLabel.Location = new System.Drawing.Point(52, 12);
			this.folderLabel.Name = "folderLabel";
			this.folderLabel.Size = new System.Drawing.Size(320, 32);
			this.folderLabel.TabIndex = 0;
			this.folderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupLabel
			// 
			this.groupLabel.AutoSize = true;
			this.groupLabel.Location = new System.Drawing.Point(12, 61);
			this.groupLabel.Name = "groupLabel";
			this.groupLabel.TabIndex = 1;
			this.groupLabel.Text = "Backup group:";
			// 
			// groupCombo
			// 
			this.groupCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.groupCombo.Location = new System.Drawing.Point(136, 57);
			this.groupCombo.Name = "groupCombo";
			this.groupCombo.Size = new System.Drawing.Size(236, 21);
			this.groupCombo.TabIndex = 2;
			// 
			// excludedLabel
			// 
			this.excludedLabel.AutoSize = true;
			this.excludedLabel.Location = new System.Drawing.Point(12, 94);
			this.excludedLabel.Name = "excludedLabel";
			this.excludedLabel.TabIndex = 3;
			this.excludedLabel.Text = "Left out of this backup:";
			// 
			// excludedList
			// 
			this.excludedList.HorizontalScrollbar = true;
			this.excludedList.IntegralHeight = false;
			this.excludedList.Location = new System.Drawing.Point(12, 114);
			this.excludedList.Name = "excludedList";
			this.excludedList.Size = new System.Drawing.Size(360, 100);
			this.excludedList.TabIndex = 4;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(216, 226);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 25);
			this.okButton.TabIndex = 5;
			this.okButton.Text = "OK";
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(297, 226);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 25);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Cancel";
			// 
			// BackupPropertiesDialog
			// 
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(384, 263);
			this.Controls.Add(this.folderPicture);
			this.Controls.Add(this.folderLabel);
			this.Controls.Add(this.groupLabel);
			this.Controls.Add(this.groupCombo);
			this.Controls.Add(this.excludedLabel);
			this.Controls.Add(this.excludedList);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BackupPropertiesDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Backup Properties";
			((System.ComponentModel.ISupportInitialize)(this.folderPicture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
