/*
 * Lists the backed-up versions of one file (date, size, the location holding it) and restores the
 * one selected to a folder the user chooses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet
{
	public class RecoverVersion : Form
	{
		private string path;
		private Label label1;
		private ListView listView1;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
		private Button restoreButton;
		private Button closeButton;

		public RecoverVersion()
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
		}

		/// <summary>
		/// Fills the list with one row per version the engine reports for path, then shows the
		/// dialog modally; path is kept for the restore. The Location column falls back to the raw
		/// location id when Locations has no match.
		/// </summary>
		public DialogResult ShowDialog(IWin32Window owner, string path, _WatchedFilesType watchedFilesType)
		{
			this.path = path;
			label1.Text = "Versions of \"" + Path.GetFileName(path) + "\":";
			List<LocationInfo> locations = Engine.Instance.Locations();
			foreach (BackupVersion version in Engine.Instance.Versions(path))
			{
				LocationInfo location = locations.Find(l => l.Id == version.Location);
				ListViewItem lvi = new ListViewItem(version.Time.ToString());
				lvi.SubItems.Add(WindowsInterfaceHelper.fileSizeStringShort((ulong)version.Size));
				lvi.SubItems.Add(location != null ? location.Name : version.Location);
				// The row carries its BackupVersion so the restore can hand it back to the engine.
				lvi.Tag = version;
				listView1.Items.Add(lvi);
			}
			if (listView1.Items.Count > 0)
			{
				listView1.Items[0].Selected = true;
			}
			// Called directly so the restore button starts disabled when there are no versions;
			// the handler does not read its arguments.
			listView1_SelectedIndexChanged(null, null);
			return ShowDialog(owner);
		}

		private void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			restoreButton.Enabled = listView1.SelectedItems.Count > 0;
		}

		private unsafe void restoreButton_Click(object sender, EventArgs e)
		{
			if (listView1.SelectedItems.Count == 0)
			{
				return;
			}
			// A null folder means the chooser was cancelled, and nothing is restored.
			string folder = DotNetUtils.ChooseFolder("Please choose the folder to restore the file to", this, true);
			if (folder == null)
			{
				return;
			}
			try
			{
				Engine.Instance.RestoreVersion(path, (BackupVersion)listView1.SelectedItems[0].Tag, folder);
				// Setting DialogResult closes the modal dialog; after an exception it stays open
				// with an error shown.
				DialogResult = DialogResult.OK;
			}
			catch (Exception)
			{
				Module1.ShowRestoreFileError(Module1.windowsInterface, path, true);
			}
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.restoreButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoEllipsis = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(376, 18);
			this.label1.TabIndex = 0;
			// 
			// listView1
			// 
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			| System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2,
			this.columnHeader3});
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(12, 30);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(376, 190);
			this.listView1.TabIndex = 1;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Date";
			this.columnHeader1.Width = 165;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Size";
			this.columnHeader2.Width = 75;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Location";
			this.columnHeader3.Width = 115;
			// 
			// restoreButton
			// 
			this.restoreButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.restoreButton.Location = new System.Drawing.Point(227, 229);
			this.restoreButton.Name = "restoreButton";
			this.restoreButton.Size = new System.Drawing.Size(80, 23);
			this.restoreButton.TabIndex = 2;
			this.restoreButton.Text = "Restore...";
			this.restoreButton.UseVisualStyleBackColor = true;
			this.restoreButton.Click += new System.EventHandler(this.restoreButton_Click);
			// 
			// closeButton
			// 
			this.closeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeButton.Location = new System.Drawing.Point(313, 229);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(75, 23);
			this.closeButton.TabIndex = 3;
			this.closeButton.Text = "Close";
			this.closeButton.UseVisualStyleBackColor = true;
			// 
			// RecoverVersion
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(400, 264);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.restoreButton);
			this.Controls.Add(this.closeButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 200);
			this.Name = "RecoverVersion";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DalnoVan - File Versions";
			this.ResumeLayout(false);
		}
	}
}
