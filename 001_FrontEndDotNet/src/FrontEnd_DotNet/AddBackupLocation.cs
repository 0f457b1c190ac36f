/*
 * Adds a backup location: a buddy by id, or a local disk or folder, with its name and its icon
 * (a disk or folder gets the disk or folder icon unless another is chosen). The engine's reason
 * for refusing is shown and the dialog stays open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using SafetyNet;

namespace FrontEnd_DotNet
{
	/// <summary>
	/// Nothing is saved until OK, and the dialog closes only when the engine accepts the new
	/// location.
	/// </summary>
	public class AddBackupLocation : Form
	{
		private Label introLabel;
		private RadioButton buddyRadioButton;
		private Label idLabel;
		private TextBox idTextBox;
		private RadioButton localRadioButton;
		private Label folderLabel;
		private TextBox folderTextBox;
		private Button browseButton;
		private Label nameLabel;
		private TextBox nameTextBox;
		private Label iconLabel;
		private PictureBox iconPictureBox;
		private Panel iconsPanel;
		private Button okButton;
		private Button cancelButton;
		/// <summary>
		/// The chooser currently in iconsPanel. makeIconChooser swaps the whole control, so an icon
		/// picked by hand is lost whenever a new chooser is made.
		/// </summary>
		private BuddyIconChooserListView icons;

		public AddBackupLocation()
		{
			DotNetUtils.setupForm(this);
			// makeIconChooser needs iconsPanel and iconPictureBox, so it must run after
			// InitializeComponent. showChoice then enables only the id box, because the buddy
			// option starts checked.
			InitializeComponent();
			makeIconChooser(BuddyIconList.BuddyIconId.buddy_onlineBuddy);
			showChoice();
		}

		/// <summary>
		/// A new chooser starts from the icon given; the one before goes.
		/// </summary>
		private void makeIconChooser(BuddyIconList.BuddyIconId icon)
		{
			// On the first call there is no chooser yet. Later calls take the old one out of the
			// panel and dispose it, so the panel only ever holds one chooser.
			if (icons != null)
			{
				iconsPanel.Controls.Remove(icons);
				icons.Dispose();
			}
			icons = new BuddyIconChooserListView(BuddyIconList.Instance, icon, iconPictureBox);
			icons.Dock = DockStyle.Fill;
			iconsPanel.Controls.Add(icons);
		}

		private void showChoice()
		{
			idTextBox.Enabled = buddyRadioButton.Checked;
			folderTextBox.Enabled = localRadioButton.Checked;
			browseButton.Enabled = localRadioButton.Checked;
		}

		/// <summary>
		/// A disk is the root of one of the drives (a mount point here).
		/// </summary>
		private static bool isDisk(string folder)
		{
			char[] separators = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

			if (folder.Length == 0)
				return false;
			// Separators are trimmed on both sides, so "D:\" and "D:" both match a root "D:\"
			// (trimmed to "D:"). The match is exact and case-sensitive, so "d:" does not match.
			string trimmed = folder.TrimEnd(separators);
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				if (drive.RootDirectory.FullName.TrimEnd(separators) == trimmed)
					return true;
			}
			return false;
		}

		private static BuddyIconList.BuddyIconId localIcon(string folder)
		{
			return isDisk(folder) ? BuddyIconList.BuddyIconId.diskBuddy : BuddyIconList.BuddyIconId.folderBuddy;
		}

		private void localRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			showChoice();
			// This fires both when the local option is checked and when it is unchecked. Checking
			// it picks the disk or folder icon from the folder typed so far, and unchecking it
			// goes back to the online-buddy icon.
			makeIconChooser(localRadioButton.Checked ? localIcon(folderTextBox.Text.Trim()) : BuddyIconList.BuddyIconId.buddy_onlineBuddy);
		}

		private void browseButton_Click(object sender, EventArgs e)
		{
			string folder = DotNetUtils.ChooseFolder("Choose the disk or folder to keep your backups in.", this, true);

			if (folder != null)
			{
				folderTextBox.Text = folder;
				// A name the user has already typed is kept; only a blank name is filled in.
				if (nameTextBox.Text.Trim().Length == 0)
				{
					nameTextBox.Text = defaultName(folder);
				}
				makeIconChooser(localIcon(folder));
			}
		}

		private static string defaultName(string folder)
		{
			// "C:\Backups\" becomes "Backups". For "D:\" the trimmed "D:" has no file name, so the
			// whole "D:\" is used.
			string name = Path.GetFileName(folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
			return name.Length > 0 ? name : folder;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			string error = null;
			string name = nameTextBox.Text.Trim();
			string id = idTextBox.Text.Trim();
			string folder = folderTextBox.Text.Trim();
			int icon = (int)icons.getSelectedIcon();

			if (buddyRadioButton.Checked)
			{
				// An empty name falls back to the buddy id.
				error = Engine.Instance.AddBuddy(id, name.Length > 0 ? name : id, icon);
			}
			else
			{
				error = Engine.Instance.AddLocalLocation(folder, name.Length > 0 ? name : defaultName(folder), icon, isDisk(folder));
			}

			// A non-null string is the engine's refusal, and returning here keeps the dialog open.
			// okButton has no DialogResult of its own, so the form closes only on the success path
			// below.
			if (error != null)
			{
				WindowsInterfaceHelper.instance().genericMessageBox(error);
				return;
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void InitializeComponent()
		{
			this.introLabel = new System.Windows.Forms.Label();
			this.buddyRadioButton = new System.Windows.Forms.RadioButton();
			this.idLabel = new System.Windows.Forms.Label();
			this.idTextBox = new System.Windows.Forms.TextBox();
			this.localRadioButton = new System.Windows.Forms.RadioButton();
			this.folderLabel = new System.Windows.Forms.Label();
			this.folderTextBox = new System.Windows.Forms.TextBox();
			this.browseButton = new System.Windows.Forms.Button();
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.iconLabel = new System.Windows.Forms.Label();
			this.iconPictureBox = new System.Windows.Forms.PictureBox();
			this.iconsPanel = new System.Windows.Forms.Panel();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// introLabel
			// 
			this.introLabel.Location = new System.Drawing.Point(12, 12);
			this.introLabel.Name = "introLabel";
			this.introLabel.Size = new System.Drawing.Size(416, 20);
			this.introLabel.TabIndex = 0;
			this.introLabel.Text = "Where would you like to keep your backups?";
			// 
			// buddyRadioButton
			// 
			this.buddyRadioButton.Checked = true;
			this.buddyRadioButton.Location = new System.Drawing.Point(12, 38);
			this.buddyRadioButton.Name = "buddyRadioButton";
			this.buddyRadioButton.Size = new System.Drawing.Size(416, 20);
			this.buddyRadioButton.TabIndex = 1;
			this.buddyRadioButton.TabStop = true;
			this.buddyRadioButton.Text = "With a buddy: another DalnoVan user";
			this.buddyRadioButton.UseVisualStyleBackColor = true;
			// 
			// idLabel
			// 
			this.idLabel.Location = new System.Drawing.Point(32, 65);
			this.idLabel.Name = "idLabel";
			this.idLabel.Size = new System.Drawing.Size(82, 20);
			this.idLabel.TabIndex = 2;
			this.idLabel.Text = "Buddy ID:";
			// 
			// idTextBox
			// 
			this.idTextBox.Location = new System.Drawing.Point(120, 62);
			this.idTextBox.Name = "idTextBox";
			this.idTextBox.Size = new System.Drawing.Size(308, 20);
			this.idTextBox.TabIndex = 3;
			// 
			// localRadioButton
			// 
			this.localRadioButton.Location = new System.Drawing.Point(12, 94);
			this.localRadioButton.Name = "localRadioButton";
			this.localRadioButton.Size = new System.Drawing.Size(416, 20);
			this.localRadioButton.TabIndex = 4;
			this.localRadioButton.Text = "On a disk or in a folder of this computer";
			this.localRadioButton.UseVisualStyleBackColor = true;
			this.localRadioButton.CheckedChanged += new System.EventHandler(this.localRadioButton_CheckedChanged);
			// 
			// folderLabel
			// 
			this.folderLabel.Location = new System.Drawing.Point(32, 123);
			this.folderLabel.Name = "folderLabel";
			this.folderLabel.Size = new System.Drawing.Size(82, 20);
			this.folderLabel.TabIndex = 5;
			this.folderLabel.Text = "Folder:";
			// 
			// folderTextBox
			// 
			this.folderTextBox.Location = new System.Drawing.Point(120, 120);
			this.folderTextBox.Name = "folderTextBox";
			this.folderTextBox.Size = new System.Drawing.Size(222, 20);
			this.folderTextBox.TabIndex = 6;
			// 
			// browseButton
			// 
			this.browseButton.Location = new System.Drawing.Point(348, 118);
			this.browseButton.Name = "browseButton";
			this.browseButton.Size = new System.Drawing.Size(80, 24);
			this.browseButton.TabIndex = 7;
			this.browseButton.Text = "Browse...";
			this.browseButton.UseVisualStyleBackColor = true;
			this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
			// 
			// nameLabel
			// 
			this.nameLabel.Location = new System.Drawing.Point(12, 161);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(102, 20);
			this.nameLabel.TabIndex = 8;
			this.nameLabel.Text = "Name:";
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(120, 158);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(308, 20);
			this.nameTextBox.TabIndex = 9;
			// 
			// iconLabel
			// 
			this.iconLabel.Location = new System.Drawing.Point(12, 192);
			this.iconLabel.Name = "iconLabel";
			this.iconLabel.Size = new System.Drawing.Size(102, 20);
			this.iconLabel.TabIndex = 10;
			this.iconLabel.Text = "Icon:";
			// 
			// iconPictureBox
			// 
			this.iconPictureBox.Location = new System.Drawing.Point(12, 216);
			this.iconPictureBox.Name = "iconPictureBox";
			this.iconPictureBox.Size = new System.Drawing.Size(48, 48);
			this.iconPictureBox.TabIndex = 11;
			this.iconPictureBox.TabStop = false;
			// 
			// iconsPanel
			// 
			this.iconsPanel.Location = new System.Drawing.Point(120, 192);
			this.iconsPanel.Name = "iconsPanel";
			this.iconsPanel.Size = new System.Drawing.Size(308, 228);
			this.iconsPanel.TabIndex = 12;
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(272, 434);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 13;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(353, 434);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 14;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// AddBackupLocation
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(440, 469);
			this.Controls.Add(this.introLabel);
			this.Controls.Add(this.buddyRadioButton);
			this.Controls.Add(this.idLabel);
			this.Controls.Add(this.idTextBox);
			this.Controls.Add(this.localRadioButton);
			this.Controls.Add(this.folderLabel);
			this.Controls.Add(this.folderTextBox);
			this.Controls.Add(this.browseButton);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.iconLabel);
			this.Controls.Add(this.iconPictureBox);
			this.Controls.Add(this.iconsPanel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddBackupLocation";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Backup Location";
			((System.ComponentModel.ISupportInitialize)(this.iconPictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
