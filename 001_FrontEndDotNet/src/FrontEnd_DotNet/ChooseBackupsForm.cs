/*
 * The "Choose Backups" window: the computer's drives and folders with check boxes (a
 * ChooseBackupsTreeView over its own change set), the count and size of the files chosen with a
 * spinner while they are counted, and Apply / Cancel. Apply applies the change set (asking first
 * when backups would be removed) and closes with OK; Cancel drops the changes and closes.
 */
using System;
using System.Windows.Forms;

namespace FrontEnd_DotNet
{
	public class ChooseBackupsForm : Form
	{
		/// <summary>
		/// Passed to the tree view in InitializeComponent and disposed with the form.
		/// </summary>
		private BackupChangesManager changes;
		/// <summary>
		/// Set only by the AfterApplyChanges handler, so Apply can tell whether applyChanges went
		/// through.
		/// </summary>
		private bool applied;
		private Label explanationLabel;
		private ChooseBackupsTreeView chooseBackupsTreeView;
		private FlowLayoutPanel filesPanel;
		private Label filesLabel;
		private PictureBox spinnerPicture;
		private Label fileCountLabel;
		private Button applyButton;
		private Button cancelButton;

		public ChooseBackupsForm()
		{
			// Made before InitializeComponent, which hands it to the tree view's constructor.
			changes = new BackupChangesManager(this, null);
			changes.AfterApplyChanges += changesApplied;
			DotNetUtils.setupForm(this);
			InitializeComponent();
		}

		private void changesApplied()
		{
			applied = true;
		}

		private void ChooseBackupsForm_Shown(object sender, EventArgs e)
		{
			// The tree is filled only once the window is shown.
			chooseBackupsTreeView.init();
		}

		private void applyButton_Click(object sender, EventArgs e)
		{
			// Cleared first, so a call that raises no AfterApplyChanges leaves the form open with
			// its changes.
			applied = false;
			changes.applyChanges(false);
			if (applied)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			// Drops the pending changes before closing, so none of them are applied.
			changes.reset();
			DialogResult = DialogResult.Cancel;
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				changes.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.explanationLabel = new System.Windows.Forms.Label();
			this.filesPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.filesLabel = new System.Windows.Forms.Label();
			this.spinnerPicture = new System.Windows.Forms.PictureBox();
			this.fileCountLabel = new System.Windows.Forms.Label();
			this.chooseBackupsTreeView = new FrontEnd_DotNet.ChooseBackupsTreeView(this.fileCountLabel, this.spinnerPicture, null, this.changes);
			this.applyButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.filesPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinnerPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// explanationLabel
			// 
			this.explanationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.explanationLabel.Location = new System.Drawing.Point(12, 9);
			this.explanationLabel.Name = "explanationLabel";
			this.explanationLabel.Size = new System.Drawing.Size(456, 40);
			this.explanationLabel.TabIndex = 0;
			this.explanationLabel.Text = "Tick the folders you want to back up. Untick a folder inside a chosen folder to leave it out.";
			// 
			// chooseBackupsTreeView
			// 
			this.chooseBackupsTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chooseBackupsTreeView.Location = new System.Drawing.Point(12, 53);
			this.chooseBackupsTreeView.Name = "chooseBackupsTreeView";
			this.chooseBackupsTreeView.Size = new System.Drawing.Size(456, 334);
			this.chooseBackupsTreeView.TabIndex = 1;
			// 
			// filesPanel
			// 
			this.filesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.filesPanel.Controls.Add(this.filesLabel);
			this.filesPanel.Controls.Add(this.spinnerPicture);
			this.filesPanel.Controls.Add(this.fileCountLabel);
			this.filesPanel.Location = new System.Drawing.Point(12, 398);
			this.filesPanel.Name = "filesPanel";
			this.filesPanel.Size = new System.Drawing.Size(294, 24);
			this.filesPanel.TabIndex = 2;
			this.filesPanel.WrapContents = false;
			// 
			// filesLabel
			// 
			this.filesLabel.AutoSize = true;
			this.filesLabel.Location = new System.Drawing.Point(0, 4);
			this.filesLabel.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.filesLabel.Name = "filesLabel";
			this.filesLabel.Size = new System.Drawing.Size(72, 13);
			this.filesLabel.TabIndex = 0;
			this.filesLabel.Text = "Files chosen:";
			// 
			// spinnerPicture
			// 
			this.spinnerPicture.Location = new System.Drawing.Point(75, 3);
			this.spinnerPicture.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.spinnerPicture.Name = "spinnerPicture";
			this.spinnerPicture.Size = new System.Drawing.Size(16, 16);
			this.spinnerPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.spinnerPicture.TabStop = false;
			// 
			// fileCountLabel
			// 
			this.fileCountLabel.AutoSize = true;
			this.fileCountLabel.Location = new System.Drawing.Point(94, 4);
			this.fileCountLabel.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.fileCountLabel.Name = "fileCountLabel";
			this.fileCountLabel.Size = new System.Drawing.Size(13, 13);
			this.fileCountLabel.TabIndex = 1;
			this.fileCountLabel.Text = "0";
			// 
			// applyButton
			// 
			this.applyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.applyButton.Location = new System.Drawing.Point(312, 405);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new System.Drawing.Size(75, 23);
			this.applyButton.TabIndex = 3;
			this.applyButton.Text = "Apply";
			this.applyButton.UseVisualStyleBackColor = true;
			this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.Location = new System.Drawing.Point(393, 405);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// ChooseBackupsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(480, 440);
			this.Controls.Add(this.explanationLabel);
			this.Controls.Add(this.chooseBackupsTreeView);
			this.Controls.Add(this.filesPanel);
			this.Controls.Add(this.applyButton);
			this.Controls.Add(this.cancelButton);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 300);
			this.Name = "ChooseBackupsForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DalnoVan - Choose Backups";
			this.Shown += new System.EventHandler(this.ChooseBackupsForm_Shown);
			this.filesPanel.ResumeLayout(false);
			this.filesPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinnerPicture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
