/*
 * Tells the user that a large file was found in a folder being backed up, with the file's icon,
 * name, folder and size, and asks whether to back it up: "Backup" closes with DialogResult.Yes,
 * "Don't Backup" with DialogResult.No.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	public class LargeFileSpottedForm : Form
	{
		private Label introLabel;
		private PictureBox fileIconPicture;
		private Label fileNameLabel;
		private Label folderLabel;
		private Label sizeLabel;
		private Label questionLabel;
		private Button backupButton;
		private Button dontBackupButton;

		/// <summary>
		/// setupForm runs before InitializeComponent. The size is grouped with the current culture:
		/// sizeMB 1234 shows as "Size: 1,234 MB" under en-US. The icon comes from the caller's
		/// SystemIconList, keyed on the full path.
		/// </summary>
		public LargeFileSpottedForm(string filename, uint sizeMB, SystemIconList icons)
		{
			DotNetUtils.setupForm(this);
			InitializeComponent();
			DotNetUtils.fontMakeBold(fileNameLabel);
			fileIconPicture.Image = icons.getImageLarge(filename);
			fileNameLabel.Text = Path.GetFileName(filename);
			folderLabel.Text = Path.GetDirectoryName(filename);
			sizeLabel.Text = "Size: " + sizeMB.ToString("#,0", CultureInfo.CurrentCulture) + " MB";
		}

		/// <summary>
		/// Enter triggers Backup (AcceptButton). Esc or closing gives DialogResult.No, through
		/// CancelButton. Backup has tab index 0, so it takes the first focus.
		/// </summary>
		private void InitializeComponent()
		{
			this.introLabel = new System.Windows.Forms.Label();
			this.fileIconPicture = new System.Windows.Forms.PictureBox();
			this.fileNameLabel = new System.Windows.Forms.Label();
			this.folderLabel = new System.Windows.Forms.Label();
			this.sizeLabel = new System.Windows.Forms.Label();
			this.questionLabel = new System.Windows.Forms.Label();
			this.backupButton = new System.Windows.Forms.Button();
			this.dontBackupButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.fileIconPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// introLabel
			// 
			this.introLabel.Location = new System.Drawing.Point(12, 12);
			this.introLabel.Name = "introLabel";
			this.introLabel.Size = new System.Drawing.Size(396, 20);
			this.introLabel.TabIndex = 2;
			this.introLabel.Text = "DalnoVan has found a large file to back up:";
			// 
			// fileIconPicture
			// 
			this.fileIconPicture.Location = new System.Drawing.Point(24, 50);
			this.fileIconPicture.Name = "fileIconPicture";
			this.fileIconPicture.Size = new System.Drawing.Size(32, 32);
			this.fileIconPicture.TabStop = false;
			// 
			// fileNameLabel
			// 
			this.fileNameLabel.AutoEllipsis = true;
			this.fileNameLabel.Location = new System.Drawing.Point(68, 40);
			this.fileNameLabel.Name = "fileNameLabel";
			this.fileNameLabel.Size = new System.Drawing.Size(340, 20);
			this.fileNameLabel.TabIndex = 3;
			// 
			// folderLabel
			// 
			this.folderLabel.AutoEllipsis = true;
			this.folderLabel.Location = new System.Drawing.Point(68, 60);
			this.folderLabel.Name = "folderLabel";
			this.folderLabel.Size = new System.Drawing.Size(340, 20);
			this.folderLabel.TabIndex = 4;
			// 
			// sizeLabel
			// 
			this.sizeLabel.Location = new System.Drawing.Point(68, 80);
			this.sizeLabel.Name = "sizeLabel";
			this.sizeLabel.Size = new System.Drawing.Size(340, 20);
			this.sizeLabel.TabIndex = 5;
			// 
			// questionLabel
			// 
			this.questionLabel.Location = new System.Drawing.Point(12, 112);
			this.questionLabel.Name = "questionLabel";
			this.questionLabel.Size = new System.Drawing.Size(396, 20);
			this.questionLabel.TabIndex = 6;
			this.questionLabel.Text = "Do you want to back this file up?";
			// 
			// backupButton
			// 
			this.backupButton.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.backupButton.Location = new System.Drawing.Point(192, 144);
			this.backupButton.Name = "backupButton";
			this.backupButton.Size = new System.Drawing.Size(100, 23);
			this.backupButton.TabIndex = 0;
			this.backupButton.Text = "Backup";
			this.backupButton.UseVisualStyleBackColor = true;
			// 
			// dontBackupButton
			// 
			this.dontBackupButton.DialogResult = System.Windows.Forms.DialogResult.No;
			this.dontBackupButton.Location = new System.Drawing.Point(298, 144);
			this.dontBackupButton.Name = "dontBackupButton";
			this.dontBackupButton.Size = new System.Drawing.Size(110, 23);
			this.dontBackupButton.TabIndex = 1;
			this.dontBackupButton.Text = "Don't Backup";
			this.dontBackupButton.UseVisualStyleBackColor = true;
			// 
			// LargeFileSpottedForm
			// 
			this.AcceptButton = this.backupButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.dontBackupButton;
			this.ClientSize = new System.Drawing.Size(420, 179);
			this.Controls.Add(this.introLabel);
			this.Controls.Add(this.fileIconPicture);
			this.Controls.Add(this.fileNameLabel);
			this.Controls.Add(this.folderLabel);
			this.Controls.Add(this.sizeLabel);
			this.Controls.Add(this.questionLabel);
			this.Controls.Add(this.backupButton);
			this.Controls.Add(this.dontBackupButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LargeFileSpottedForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "DalnoVan - Large File";
			((System.ComponentModel.ISupportInitialize)(this.fileIconPicture)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
