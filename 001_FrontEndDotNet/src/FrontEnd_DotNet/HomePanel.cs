/*
 * Implements the home status page as a WinForms user control: it lays out status, backup-progress
 * and space widgets, and turns link and help-icon clicks into public no-argument events or help
 * pages. The constructor builds the designer layout, makes a smaller copy of the status link font
 * and records the status group's full height. It then collapses that group so the space group
 * shows. toggleBackupsView switches between the collapsed and full height and refreshes data only
 * when expanding. The status link calls statusLinkHandler, which picks an event from
 * currentStatus.
 */
namespace FrontEnd_DotNet {
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Globalization;

	/// <summary>
	/// Panel for the main "status" page of the program.
	/// </summary>
	public partial class HomePanel : System.Windows.Forms.UserControl {

		public HomePanel() {
			// ctor_ok becomes true only after every step succeeds; if any step throws, the finally
			// block disposes through the base class before the exception leaves the constructor.
			bool ctor_ok = false;
			try {
				DotNetUtils.setupControl(this);
				InitializeComponent();
				DotNetUtils.fontMakeBold(backupsLabel);
	
				toolTip = new ToolTip();
				toolTip.ShowAlways = true;
				this.normalSizeLinkFont = backupStatusLink.Font;
				// Copies the link's family, style, unit and GDI settings but fixes the size at 10
				// in that unit; this class owns this font and releases it in Dispose, while the
				// normal font stays the control's own.
				this.smallSizeLinkFont = new Font(
					normalSizeLinkFont.Name, 10,
					normalSizeLinkFont.Style, normalSizeLinkFont.Unit,
					normalSizeLinkFont.GdiCharSet, normalSizeLinkFont.GdiVerticalFont
				);
	
				// Collapse the backup backups panel by default, so that
				// the "space" panel is visible
				backupsViewExpanded = true;
				// The designer height must be captured before the toggle below shrinks the group,
				// because expanding later restores exactly this height.
				this.backupsViewInitialSize = this.statusPanel.Size;
				// The flag was just set to true, so this call takes the shrink branch, which
				// leaves the panel collapsed and skips refreshData.
				toggleBackupsView();
	
				// Set the system icons in the list view
				this.listView1.SmallImageList = SystemIconList.Instance.getImageList();
		
				// Set our info picture
				this.pictureBox1.Image = BBIcons.informationImage;
				
				// Clear the list view
				this.listView1.Items.Clear();
				
				// The backup sets control fills backupSetsPanel and does not scroll on its own, so
				// its size follows the panel's table cell.
				this.backupSets = new BackupSetsUI(null);
				this.backupSets.Dock = DockStyle.Fill;
				this.backupSets.AutoScroll = false;
				this.backupSetsPanel.Controls.Add(this.backupSets);
	
				this.backupSets.Resize += new EventHandler(this.backupSetsResize);
				ctor_ok = true;
			} finally {
				if (!ctor_ok) {
					// Must dispose of components if cannot construct
					base.Dispose(true);
				}
			}
		}

		#region Events

		public delegate void NoArgsDel();


		public event NoArgsDel ChooseBackups;
		protected void raise_ChooseBackups()
		{
		  // Copying the delegate to a local before the null test means a handler removed in
		  // between cannot leave a null to invoke; the other raise_ methods below follow the same
		  // pattern.
		  NoArgsDel del = ChooseBackups;
		  if (del != null)
		  {
			 del();
		  }
		}

		public event NoArgsDel AddBuddies;
		protected void raise_AddBuddies()
		{
		  NoArgsDel del = AddBuddies;
		  if (del != null)
		  {
			 del();
		  }
		}

		public event NoArgsDel BrowseBackups;
		protected void raise_BrowseBackups()
		{
		  NoArgsDel del = BrowseBackups;
		  if (del != null)
		  {
			 del();
		  }
		}

		public event NoArgsDel IncreaseBackupSpace;
		protected void raise_IncreaseBackupSpace()
		{
		  NoArgsDel del = IncreaseBackupSpace;
		  if (del != null)
		  {
			 del();
		  }
		}

		public event NoArgsDel ChangeBandwidthThrottle;
		protected void raise_ChangeBandwidthThrottle()
		{
		  NoArgsDel del = ChangeBandwidthThrottle;
		  if (del != null)
		  {
			 del();
		  }
		}

		public event NoArgsDel ResumeBackups;
		protected void raise_ResumeBackups()
		{
		  NoArgsDel del = ResumeBackups;
		  if (del != null)
		  {
			 del();
		  }
		}

		#endregion // Events

		#region Methods

		/// <summary>
		/// Flips backupsViewExpanded and applies the matching height, link text, label text and
		/// widget visibility, so the flag and the screen stay in step after each call.
		/// </summary>
		private void toggleBackupsView() {
			if (backupsViewExpanded) {
				// Shrink the view
				SizeF scaleRatio = DotNetUtils.getScaleRatio(this);
				Size s = this.statusPanel.Size;
				// The collapsed height is 53 scaled by the control's vertical scale ratio, so a
				// ratio of 1.5 gives (int)(79.5) = 79; the width is kept.
				Size sNew = new Size(s.Width, (int)(53 * (double)scaleRatio.Height)); 
				this.statusPanel.Size = sNew;

				// Set expanded to false
				backupsViewExpanded = false;
				this.backupsExpandLinkLabel.Text = "More...";

				// Change label text
				this.label3.Text = "Files backed up:";
			} else {
				// Expand the view
				Size s = this.statusPanel.Size;
				// Restores the height recorded in the constructor rather than a fixed value, so
				// the designer layout decides the expanded size.
				Size sNew = new Size(s.Width, this.backupsViewInitialSize.Height); 
				this.statusPanel.Size = sNew;
				
				// Set expanded to true
				backupsViewExpanded = true;
				this.backupsExpandLinkLabel.Text = "Hide";

				// Change label text
				this.label3.Text = "Files backed up to\nat least 1 buddy:";
			}

			// Set visibility of all the items
			this.fullBackupIcon.Visible = backupsViewExpanded;
			this.label12.Visible = backupsViewExpanded;
			this.fullProgress.Visible = backupsViewExpanded;
			this.fullLabel.Visible = backupsViewExpanded;
			this.listView1.Visible = backupsViewExpanded;
			// Data is refreshed only on expand; collapsing just hides the detail widgets.
			if (backupsViewExpanded) refreshData(true);
		}

		/// <summary>
		/// For status types that don't have counts
		/// </summary>
		private void setStatusPanel(HomePanel.StatusType status, System.ValueType count) {
			// Forwards the count with null as the third argument to the three-argument overload.
			setStatusPanel(status, count, null);
		}
		/// <summary>
		/// Of the eleven statuses, PAUSED, NO_BACKUPS_CHOSEN, NO_BUDDIES_CHOSEN, NO_BACKUP_SPACE
		/// and BACKING_UP raise an event; every other status makes a click on the link do nothing.
		/// </summary>
		private void statusLinkHandler() {
			switch (currentStatus) {
				case StatusType.PAUSED:
					raise_ResumeBackups();
					break;
				case StatusType.NO_BACKUPS_CHOSEN:
					raise_ChooseBackups();
					break;
				case StatusType.NO_BUDDIES_CHOSEN:
					raise_AddBuddies();
					break;
				case StatusType.NO_BACKUP_SPACE:
					raise_IncreaseBackupSpace();
					break;
				case StatusType.WAITING_BUDDIES:
					break;
				case StatusType.WAITING_BUDDIES_WITH_SPACE:
					break;
				case StatusType.WAITING_OTHER:
					break;
				case StatusType.WAITING_FILES_LOCKED:
					break;
				case StatusType.BACKING_UP:
					raise_ChangeBandwidthThrottle();
					break;
				case StatusType.ALL_BACKED_UP:
					break;
				case StatusType.NO_STATUS:
					break;
			}
		}

		/// <summary>
		/// When disposing, the owned small font, the tooltip and the component container are
		/// released first; base.Dispose runs in both branches, and in the finally block even if one
		/// of those releases throws.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				try {
					if (smallSizeLinkFont != null) {
						smallSizeLinkFont.Dispose();
					}
					if (toolTip != null) {
						toolTip.Dispose();
					}
					if (components != null) {
						components.Dispose();
					}
				} finally {
					base.Dispose(disposing);
				}
			} else {
				base.Dispose(disposing);
			}
		}
		
		/// <summary>
		/// Set a label and a progress bar to show a percent amount
		/// </summary>
		private int setProgressPercent(long amount, long total, ProgressBar progressBar, Label label) {
			// DotNetUtils computes the percent and sets the bar; the label then shows it as, for
			// example, "42%" using the current culture's digits.
			int percent = DotNetUtils.setProgressPercent(
				amount, total, progressBar, true
			);
			label.Text = percent.ToString(CultureInfo.CurrentCulture) + "%";
			return percent;
		}

		/// <summary>
		/// Set a label and a progress bar to show space left
		/// </summary>
		private int setProgressSpaceLeft(long amount, long total, ProgressBar progressBar, Label label) {
			int percent = DotNetUtils.setProgressPercent(
				amount, total, progressBar, true
			);
			// In each branch the subtraction is never negative, so the cast to ulong cannot wrap:
			// amount 8 of total 10 shows the size of 2 plus " free" in black, and amount 12 of
			// total 10 shows it plus " over limit" in red.
			if (amount <= total) {
				label.Text = WindowsInterfaceHelper.fileSizeStringShort((ulong)(total-amount)) + " free";
				label.ForeColor = System.Drawing.Color.Black;
			} else {
				label.Text = WindowsInterfaceHelper.fileSizeStringShort((ulong)(amount-total)) +  " over limit";
				label.ForeColor = System.Drawing.Color.Red;
			}
			return percent;
		}

		#endregion // Methods

		#region Windows Form Designer generated code ********************************************
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HomePanel));
			this.label5 = new System.Windows.Forms.Label();
			this.mySpaceProgress = new System.Windows.Forms.ProgressBar();
			this.mySpaceLabel = new System.Windows.Forms.Label();
			this.buddiesSpaceLabel = new System.Windows.Forms.Label();
			this.buddiesSpaceProgress = new System.Windows.Forms.ProgressBar();
			this.label8 = new System.Windows.Forms.Label();
			this.backupSpaceIcon = new System.Windows.Forms.PictureBox();
			this.buddiesSpaceIcon = new System.Windows.Forms.PictureBox();
			this.spaceGroupBox = new System.Windows.Forms.GroupBox();
			this.sharedSpaceHelp = new System.Windows.Forms.PictureBox();
			this.spaceUsedHelp = new System.Windows.Forms.PictureBox();
			this.increaseBackupSpaceLink = new System.Windows.Forms.LinkLabel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.statusPanel = new System.Windows.Forms.GroupBox();
			this.maxBackupHelp = new System.Windows.Forms.PictureBox();
			this.minBackupHelp = new System.Windows.Forms.PictureBox();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label4 = new System.Windows.Forms.Label();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.fullLabel = new System.Windows.Forms.Label();
			this.fullProgress = new System.Windows.Forms.ProgressBar();
			this.fullBackupIcon = new System.Windows.Forms.PictureBox();
			this.backupsExpandLinkLabel = new System.Windows.Forms.LinkLabel();
			this.label12 = new System.Windows.Forms.Label();
			this.backedUpIcon = new System.Windows.Forms.PictureBox();
			this.label3 = new System.Windows.Forms.Label();
			this.backupProgress = new System.Windows.Forms.ProgressBar();
			this.backupsProgressLabel = new System.Windows.Forms.Label();
			this.backupSetsPanel = new System.Windows.Forms.Panel();
			this.backupsLabel = new System.Windows.Forms.Label();
			this.statusLabel = new System.Windows.Forms.Label();
			this.statusPicture = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.backupStatusLink = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.backupSpaceIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.buddiesSpaceIcon)).BeginInit();
			this.spaceGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sharedSpaceHelp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spaceUsedHelp)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.statusPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.maxBackupHelp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.minBackupHelp)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fullBackupIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.backedUpIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPicture)).BeginInit();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// mySpaceProgress
			// 
			resources.ApplyResources(this.mySpaceProgress, "mySpaceProgress");
			this.mySpaceProgress.Name = "mySpaceProgress";
			// 
			// mySpaceLabel
			// 
			resources.ApplyResources(this.mySpaceLabel, "mySpaceLabel");
			this.mySpaceLabel.Name = "mySpaceLabel";
			// 
			// buddiesSpaceLabel
			// 
			resources.ApplyResources(this.buddiesSpaceLabel, "buddiesSpaceLabel");
			this.buddiesSpaceLabel.Name = "buddiesSpaceLabel";
			// 
			// buddiesSpaceProgress
			// 
			resources.ApplyResources(this.buddiesSpaceProgress, "buddiesSpaceProgress");
			this.buddiesSpaceProgress.Name = "buddiesSpaceProgress";
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// backupSpaceIcon
			// 
			resources.ApplyResources(this.backupSpaceIcon, "backupSpaceIcon");
			this.backupSpaceIcon.Name = "backupSpaceIcon";
			this.backupSpaceIcon.TabStop = false;
			// 
			// buddiesSpaceIcon
			// 
			resources.ApplyResources(this.buddiesSpaceIcon, "buddiesSpaceIcon");
			this.buddiesSpaceIcon.Name = "buddiesSpaceIcon";
			this.buddiesSpaceIcon.TabStop = false;
			// 
			// spaceGroupBox
			// 
			resources.ApplyResources(this.spaceGroupBox, "spaceGroupBox");
			this.spaceGroupBox.Controls.Add(this.sharedSpaceHelp);
			this.spaceGroupBox.Controls.Add(this.spaceUsedHelp);
			this.spaceGroupBox.Controls.Add(this.label5);
			this.spaceGroupBox.Controls.Add(this.increaseBackupSpaceLink);
			this.spaceGroupBox.Controls.Add(this.mySpaceProgress);
			this.spaceGroupBox.Controls.Add(this.mySpaceLabel);
			this.spaceGroupBox.Controls.Add(this.label8);
			this.spaceGroupBox.Controls.Add(this.buddiesSpaceProgress);
			this.spaceGroupBox.Controls.Add(this.buddiesSpaceIcon);
			this.spaceGroupBox.Controls.Add(this.buddiesSpaceLabel);
			this.spaceGroupBox.Controls.Add(this.backupSpaceIcon);
			this.spaceGroupBox.Name = "spaceGroupBox";
			this.spaceGroupBox.TabStop = false;
			// 
			// sharedSpaceHelp
			// 
			resources.ApplyResources(this.sharedSpaceHelp, "sharedSpaceHelp");
			this.sharedSpaceHelp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.sharedSpaceHelp.Name = "sharedSpaceHelp";
			this.sharedSpaceHelp.TabStop = false;
			this.sharedSpaceHelp.Click += new System.EventHandler(this.sharedSpaceHelp_Click);
			// 
			// spaceUsedHelp
			// 
			resources.ApplyResources(this.spaceUsedHelp, "spaceUsedHelp");
			this.spaceUsedHelp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.spaceUsedHelp.Name = "spaceUsedHelp";
			this.spaceUsedHelp.TabStop = false;
			this.spaceUsedHelp.Click += new System.EventHandler(this.spaceUsedHelp_Click);
			// 
			// increaseBackupSpaceLink
			// 
			resources.ApplyResources(this.increaseBackupSpaceLink, "increaseBackupSpaceLink");
			this.increaseBackupSpaceLink.Name = "increaseBackupSpaceLink";
			this.increaseBackupSpaceLink.TabStop = true;
			this.increaseBackupSpaceLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.increaseBackupSpaceLink_LinkClicked);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.spaceGroupBox, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this.statusPanel, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.backupSetsPanel, 0, 9);
			this.tableLayoutPanel1.Controls.Add(this.backupsLabel, 0, 8);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// statusPanel
			// 
			resources.ApplyResources(this.statusPanel, "statusPanel");
			this.statusPanel.Controls.Add(this.maxBackupHelp);
			this.statusPanel.Controls.Add(this.minBackupHelp);
			this.statusPanel.Controls.Add(this.pictureBox1);
			this.statusPanel.Controls.Add(this.label4);
			this.statusPanel.Controls.Add(this.listView1);
			this.statusPanel.Controls.Add(this.fullLabel);
			this.statusPanel.Controls.Add(this.fullProgress);
			this.statusPanel.Controls.Add(this.fullBackupIcon);
			this.statusPanel.Controls.Add(this.backupsExpandLinkLabel);
			this.statusPanel.Controls.Add(this.label12);
			this.statusPanel.Controls.Add(this.backedUpIcon);
			this.statusPanel.Controls.Add(this.label3);
			this.statusPanel.Controls.Add(this.backupProgress);
			this.statusPanel.Controls.Add(this.backupsProgressLabel);
			this.statusPanel.Name = "statusPanel";
			this.statusPanel.TabStop = false;
			// 
			// maxBackupHelp
			// 
			resources.ApplyResources(this.maxBackupHelp, "maxBackupHelp");
			this.maxBackupHelp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.maxBackupHelp.Name = "maxBackupHelp";
			this.maxBackupHelp.TabStop = false;
			this.maxBackupHelp.Click += new System.EventHandler(this.maxBackupHelp_Click);
			// 
			// minBackupHelp
			// 
			resources.ApplyResources(this.minBackupHelp, "minBackupHelp");
			this.minBackupHelp.Cursor = System.Windows.Forms.Cursors.Hand;
			this.minBackupHelp.Name = "minBackupHelp";
			this.minBackupHelp.TabStop = false;
			this.minBackupHelp.Click += new System.EventHandler(this.minBackupHelp_Click);
			// 
			// pictureBox1
			// 
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.BackColor = System.Drawing.Color.Transparent;
			this.label4.Name = "label4";
			// 
			// listView1
			// 
			resources.ApplyResources(this.listView1, "listView1");
			this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader3});
			this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listView1.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            ((System.Windows.Forms.ListViewItem)(resources.GetObject("listView1.Items")))});
			this.listView1.Name = "listView1";
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// columnHeader1
			// 
			resources.ApplyResources(this.columnHeader1, "columnHeader1");
			// 
			// columnHeader3
			// 
			resources.ApplyResources(this.columnHeader3, "columnHeader3");
			// 
			// fullLabel
			// 
			resources.ApplyResources(this.fullLabel, "fullLabel");
			this.fullLabel.Name = "fullLabel";
			// 
			// fullProgress
			// 
			resources.ApplyResources(this.fullProgress, "fullProgress");
			this.fullProgress.Name = "fullProgress";
			// 
			// fullBackupIcon
			// 
			resources.ApplyResources(this.fullBackupIcon, "fullBackupIcon");
			this.fullBackupIcon.Name = "fullBackupIcon";
			this.fullBackupIcon.TabStop = false;
			// 
			// backupsExpandLinkLabel
			// 
			resources.ApplyResources(this.backupsExpandLinkLabel, "backupsExpandLinkLabel");
			this.backupsExpandLinkLabel.Name = "backupsExpandLinkLabel";
			this.backupsExpandLinkLabel.TabStop = true;
			this.backupsExpandLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.backupsExpandLinkLabel_LinkClicked);
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.BackColor = System.Drawing.Color.Transparent;
			this.label12.Name = "label12";
			this.label12.Click += new System.EventHandler(this.label12_Click);
			// 
			// backedUpIcon
			// 
			resources.ApplyResources(this.backedUpIcon, "backedUpIcon");
			this.backedUpIcon.Name = "backedUpIcon";
			this.backedUpIcon.TabStop = false;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.BackColor = System.Drawing.Color.Transparent;
			this.label3.Name = "label3";
			// 
			// backupProgress
			// 
			resources.ApplyResources(this.backupProgress, "backupProgress");
			this.backupProgress.Name = "backupProgress";
			// 
			// backupsProgressLabel
			// 
			resources.ApplyResources(this.backupsProgressLabel, "backupsProgressLabel");
			this.backupsProgressLabel.Name = "backupsProgressLabel";
			// 
			// backupSetsPanel
			// 
			resources.ApplyResources(this.backupSetsPanel, "backupSetsPanel");
			this.backupSetsPanel.Name = "backupSetsPanel";
			// 
			// backupsLabel
			// 
			resources.ApplyResources(this.backupsLabel, "backupsLabel");
			this.backupsLabel.Name = "backupsLabel";
			// 
			// statusLabel
			// 
			resources.ApplyResources(this.statusLabel, "statusLabel");
			this.statusLabel.Name = "statusLabel";
			// 
			// statusPicture
			// 
			resources.ApplyResources(this.statusPicture, "statusPicture");
			this.statusPicture.Name = "statusPicture";
			this.statusPicture.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this.statusLabel, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.backupStatusLink, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// backupStatusLink
			// 
			resources.ApplyResources(this.backupStatusLink, "backupStatusLink");
			this.backupStatusLink.Name = "backupStatusLink";
			this.backupStatusLink.TabStop = true;
			this.backupStatusLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.backupStatusLink_LinkClicked);
			// 
			// HomePanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.tableLayoutPanel2);
			this.Controls.Add(this.statusPicture);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.label1);
			this.Name = "HomePanel";
			((System.ComponentModel.ISupportInitialize)(this.backupSpaceIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.buddiesSpaceIcon)).EndInit();
			this.spaceGroupBox.ResumeLayout(false);
			this.spaceGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.sharedSpaceHelp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spaceUsedHelp)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.statusPanel.ResumeLayout(false);
			this.statusPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.maxBackupHelp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.minBackupHelp)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fullBackupIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.backedUpIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPicture)).EndInit();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion //Windows Form Designer generated code **************************************

		#region EventHandlers

		/// <summary>
		/// Each link click toggles between collapsed and expanded, and the link text shows the
		/// action the next click takes.
		/// </summary>
		private void backupsExpandLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			toggleBackupsView();
		}

		private void backupsLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			raise_ChooseBackups();
		}

		private void buddiesLinkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			raise_AddBuddies();
		}

		private void browseBackupsLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			raise_BrowseBackups();
		}

		private void increaseBackupSpaceLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			raise_IncreaseBackupSpace();
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e) {
		}

		/// <summary>
		/// The single status link serves every status; what a click does depends on currentStatus
		/// at click time.
		/// </summary>
		private void backupStatusLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
			statusLinkHandler();
		}

		/// <summary>
		/// The min and max help icons open the same backup-levels page.
		/// </summary>
		private void minBackupHelp_Click(object sender, System.EventArgs e) {
			DotNetUtils.OpenHelpWebPage(HelpURLs.BackupLevels);
		}

		private void maxBackupHelp_Click(object sender, System.EventArgs e) {
			DotNetUtils.OpenHelpWebPage(HelpURLs.BackupLevels);
		}

		/// <summary>
		/// Both space help icons open the same backup-space page.
		/// </summary>
		private void spaceUsedHelp_Click(object sender, System.EventArgs e) {
			DotNetUtils.OpenHelpWebPage(HelpURLs.BackupSpace);
		}

		private void sharedSpaceHelp_Click(object sender, System.EventArgs e) {
			DotNetUtils.OpenHelpWebPage(HelpURLs.BackupSpace);
		}

		private void label12_Click(object sender, System.EventArgs e) {
	
		}

		private void backupSetsResize(object obj, EventArgs args) {
		}

		#endregion // EventHandlers

		#region Fields

		System.Windows.Forms.Label backupsLabel;

		private BackupSetsUI backupSets;

		private StatusType currentStatus;

		/// <summary>
		/// True while the status group shows its full height and detail widgets; only
		/// toggleBackupsView changes it after construction.
		/// </summary>
		private bool backupsViewExpanded;
		/// <summary>
		/// Holds the designer-set size of the status group, read back as the expanded height.
		/// </summary>
		private Size backupsViewInitialSize;

		/// <summary>
		/// The fonts for the two link labels at the top
		/// </summary>
		private Font normalSizeLinkFont;
		/// <summary>
		/// Created in the constructor and disposed in Dispose.
		/// </summary>
		private Font smallSizeLinkFont;

		private LinkLabel increaseBackupSpaceLink;
		private Panel backupSetsPanel;
		private Label statusLabel;
		private PictureBox statusPicture;
		private Label label1;

		private System.ComponentModel.Container components;

		/// <summary>
		/// The numeric values run from PAUSED at 0 up to NO_STATUS at 10; statusLinkHandler
		/// switches on the names.
		/// </summary>
		private enum StatusType {
			NO_STATUS = 10,
			ALL_BACKED_UP = 9,
			BACKING_UP = 8,
			WAITING_FILES_LOCKED = 7,
			WAITING_OTHER = 6,
			WAITING_BUDDIES_WITH_SPACE = 5,
			WAITING_BUDDIES = 4,
			NO_BACKUP_SPACE = 3,
			NO_BUDDIES_CHOSEN = 2,
			NO_BACKUPS_CHOSEN = 1,
			PAUSED = 0,
		}

		#endregion // Fields

		/// <summary>
		/// Tooltip used to show popup help for mouse hover.
		/// </summary>
		ToolTip toolTip;
		private ListView listView1;
		private LinkLabel backupsExpandLinkLabel;
		private PictureBox backedUpIcon;
		private Label backupsProgressLabel;
		private ProgressBar backupProgress;
		private Label label3;
		private Label label12;
		private PictureBox fullBackupIcon;
		private ProgressBar fullProgress;
		private Label fullLabel;
		private Label label4;
		private GroupBox statusPanel;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader3;
		private PictureBox pictureBox1;
		private TableLayoutPanel tableLayoutPanel2;
		private PictureBox spaceUsedHelp;
		private PictureBox maxBackupHelp;
		private PictureBox minBackupHelp;
		private PictureBox sharedSpaceHelp;
		private LinkLabel linkLabel1;
		private LinkLabel linkLabel2;
		private LinkLabel backupStatusLink;
		private Label label5;
		private ProgressBar mySpaceProgress;
		private Label mySpaceLabel;
		private Label buddiesSpaceLabel;
		private ProgressBar buddiesSpaceProgress;
		private PictureBox buddiesSpaceIcon;
		private PictureBox backupSpaceIcon;
		private GroupBox spaceGroupBox;
		private TableLayoutPanel tableLayoutPanel1;
		private Label label8;
    }
}
