/*
 * Backs the options dialog, a fixed-size form that gathers every setting on eleven tab pages
 * inside one TabControl, with a five-button toolbar above them. InitializeComponent builds the
 * controls and wires every handler. toolStripButton_Click then swaps which pages the TabControl
 * holds, one group per toolbar category. Most handlers either enable or disable dependent
 * controls, or pass a change straight to mainForm, WindowsInterfaceHelper or
 * MainForm.instance().actor. Leaving any tab is blocked by validateTabs until the proxy and port
 * fields are valid. Closing the form clears the actor's watched folders.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using bbfrontend;
using WindowsInterfaceHelper = FrontEnd_DotNet.WindowsInterfaceHelper;
using SafetyNet;
using System.Collections.Generic;
using System.Globalization;

namespace FrontEnd_DotNet
{
	/// <summary>
	/// Dialog for editing options.
	/// </summary>
	public partial class OptionsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Button blockPermittedButton;
		private System.Windows.Forms.Button permittedBuddyAddButton;
		private System.Windows.Forms.ListBox permittedBuddiesListBox;
		private System.Windows.Forms.TabPage networkTab;
		private System.Windows.Forms.TabPage userTab;
		private System.Windows.Forms.TabPage localBackupsTab;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Panel iconsPanel;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.CheckBox keepLocalBackupCopy;
		private System.Windows.Forms.Button removeNotKeepLocal;
		private System.Windows.Forms.Button addNotKeepLocal;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.ListBox keepNotLocalBackupsList;
		private System.Windows.Forms.Label usernameLabel;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton buddiesBut;
		private System.Windows.Forms.ToolStripButton backupsBut;
		private System.Windows.Forms.ToolStripButton networkBut;
		private System.Windows.Forms.ToolStripButton advancedBut;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ToolStripButton userBut;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.CheckBox hiddenFilesCheck;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.PictureBox failurePic;
		private System.Windows.Forms.PictureBox spacePic;
		private System.Windows.Forms.Label failureInfo;
		private System.Windows.Forms.Label spaceInfo;
		private System.Windows.Forms.Label copiesInfo;
		private System.Windows.Forms.PictureBox copiesPic;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.NumericUpDown limitsTimeOut;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label33;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.NumericUpDown limitUploads;
		private System.Windows.Forms.NumericUpDown limitDownloads;
		private System.Windows.Forms.TabPage backupSpaceTab;
		private System.Windows.Forms.PictureBox pictureBox6;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button changeEmailBut;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label emailLabel;
		private System.Windows.Forms.Button changePassBut;
	    private System.Windows.Forms.CheckBox useSpecialPortsUPnP;
	    private System.Windows.Forms.CheckBox useSpecialPorts;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.TabPage proxyHostSettings;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.ComboBox proxyPeerSetting;
		private System.Windows.Forms.Label label34;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label label36;
		private System.Windows.Forms.CheckBox proxyPeerMonthlyLimitCheck;
		private System.Windows.Forms.CheckBox proxyPeerLimitCheck;
		private System.Windows.Forms.NumericUpDown proxyPeerMonthlyGBLimit;
		private System.Windows.Forms.NumericUpDown proxyPeerKbpsLimit;
		private System.Windows.Forms.Label proxyHostCurrentUsage;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.CheckBox useExplorerPlugin;
		private System.Windows.Forms.CheckBox backOffLargeFiles;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
		private System.Windows.Forms.NumericUpDown backupAllowance;
		private System.Windows.Forms.RadioButton manualProxy;
		private System.Windows.Forms.TabPage backupGroups;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
		private System.Windows.Forms.ListBox backupGroupsItems;
		private System.Windows.Forms.CheckedListBox backupGroupsWhich;
		private System.Windows.Forms.Label backupGroupsWhichLabel;
		private System.Windows.Forms.RadioButton noProxy;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.Label label50;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
		private System.Windows.Forms.LinkLabel backupGroupsSelectNone;
		private System.Windows.Forms.LinkLabel backupGroupsSelectAll;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
		private System.Windows.Forms.Button backupGroupsAdd;
		private System.Windows.Forms.Button backupGroupsRemove;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.RadioButton autoProxy;
		private System.Windows.Forms.MaskedTextBox tcpPortTextBox;
		private System.Windows.Forms.MaskedTextBox udpServerPortTextBox;
		private System.Windows.Forms.MaskedTextBox udpClientPortTextBox;
		private System.Windows.Forms.CheckBox usbDriveBackup;
		private ListBox ignoredDirListBox;
		private Button ignoreDirAddButton;
		private Button ignoreDirRemoveButton;
		private CheckBox useHardFlushes;
		private PictureBox currentIcon;
		private TabControl userSettingsTab;
		private TabPage backupSettingsTab;
		/// <summary>
		/// Owning main form that several handlers call without a null check: ignoreExtension,
		/// ignorePartialDir, uiState.upnpContext and backgroundNet. It has to be set before any of
		/// those controls can be used.
		/// </summary>
		protected MainForm mainForm;
		private Button button2;
		private TabPage buddyPermissionsTab;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Set by needsRestartEvent and chooseUniqueUDP_CheckedChanged. It records that a setting
		/// was edited that only takes effect after a restart.
		/// </summary>
		private bool needsRestartWarning;
		/// <summary>
		/// While this is true, the handlers that would set needsRestartWarning leave it alone, so
		/// control changes made during that window don't count as user edits.
		/// </summary>
		private bool ignoreRestartWarning;
		private System.Windows.Forms.TabPage ignoredItemsTab;
		private System.Windows.Forms.Button blockedBuddyAddButton;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Button ignoreExtRemoveButton;
		private System.Windows.Forms.Button ignoreExtAddButton;
		private System.Windows.Forms.ListBox blockedBuddiesListBox;
		private System.Windows.Forms.ListBox ignoredExtListBox;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TabPage advancedTab;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Button browseBackupLocButton;
		public System.Windows.Forms.TextBox backupLocationTextBox;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.CheckBox warnCheckBox;
		private System.Windows.Forms.GroupBox portsGroupBox;
		private System.Windows.Forms.MaskedTextBox maskedTextBox1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.NumericUpDown cleanBackupsLen;
		private System.Windows.Forms.NumericUpDown warnSize;
		private System.Windows.Forms.CheckBox autoCleanHistory;
		public System.Windows.Forms.CheckBox chooseUniqueUDP;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Button permitBlockedButton;
		private System.Windows.Forms.GroupBox upnpGroupBox;
		private System.Windows.Forms.Label upnpStatusLabel;
		private System.Windows.Forms.Label label6;
		public System.Windows.Forms.CheckBox upnpCheck;
		private System.Windows.Forms.GroupBox groupBox8;
		public System.Windows.Forms.MaskedTextBox httpProxyPort;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.TextBox httpProxyServer;
		private System.Windows.Forms.LinkLabel upnpDetailsLink;
		private System.Windows.Forms.TabPage limitsTab;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label23;
		private BuddyIconChooserListView icons;

		/// <summary>
		/// Values in order: ALL is 0, PROXY 1 and PORTS 2. ALL_NETWORK is pinned to 3, which is
		/// also its implicit position, so BACKUP_SAFETY is 4, BACKUP_SPACE 5, BANDWIDTH_LIMITS 6
		/// and BACKUP_GROUPS 7.
		/// </summary>
		public enum Show
		{
			ALL,
			PROXY, PORTS, ALL_NETWORK = 3
			, BACKUP_SAFETY, BACKUP_SPACE, BANDWIDTH_LIMITS, BACKUP_GROUPS
		}
		/// <summary>
		/// Which category the dialog is restricted to; the shouldShow overloads read it, and ALL
		/// matches every category.
		/// </summary>
		private Show showSettings;
		private bool showUPnP;
		/// <summary>
		/// Maps a row index in backupGroupsItems to the numeric group id, which
		/// backupGroupsRemove_Click casts to BackupGroup.ID.
		/// </summary>
		private Dictionary<int, int> backupGroupsItemsIndex;
		private Dictionary<int, string> backupGroupsWhichIndex;
		private string backupGroupsWhichLabelOriginal;
		public int lastSelectedBackupGroup;

		/// <summary>
		/// Called only from Dispose(true) and tolerates a tool tip that was never created.
		/// </summary>
		private void releaseResources() {
			if (toolTip != null) {
				toolTip.Dispose();
			}
		}

		/// <summary>
		/// True when showSettings is ALL or equals any argument. Example: with showSettings at
		/// PORTS, shouldShow(PROXY, PORTS, ALL_NETWORK) is true but shouldShow(BACKUP_SPACE) is
		/// false.
		/// </summary>
		private bool shouldShow(Show typeA, Show typeB, Show typeC) {
			return showSettings == Show.ALL || showSettings == typeA || showSettings == typeB || showSettings == typeC;
		}

		private bool shouldShow(Show typeA, Show typeB) {
			return showSettings == Show.ALL || showSettings == typeA || showSettings == typeB;
		}

		private bool shouldShow(Show type) {
			return showSettings == Show.ALL || showSettings == type;
		}

		/// <summary>
		/// Creates every control, suspends layout and calls BeginInit, configures and wires each
		/// control, then resumes in the reverse order. Every tab page is added to userSettingsTab
		/// here. Although backupsBut starts checked, all eleven pages stay visible until a toolbar
		/// button is clicked. trackBar1.Maximum of 3, with the default minimum of 0, gives four
		/// slider positions.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resourceManager =
				new System.ComponentModel.ComponentResourceManager(typeof(OptionsDialog));
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.userSettingsTab = new System.Windows.Forms.TabControl();
			this.backupSettingsTab = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
			this.label7 = new System.Windows.Forms.Label();
			this.failureInfo = new System.Windows.Forms.Label();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.spaceInfo = new System.Windows.Forms.Label();
			this.spacePic = new System.Windows.Forms.PictureBox();
			this.label29 = new System.Windows.Forms.Label();
			this.copiesInfo = new System.Windows.Forms.Label();
			this.copiesPic = new System.Windows.Forms.PictureBox();
			this.label30 = new System.Windows.Forms.Label();
			this.failurePic = new System.Windows.Forms.PictureBox();
			this.backupSpaceTab = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
			this.backupAllowance = new System.Windows.Forms.NumericUpDown();
			this.label5 = new System.Windows.Forms.Label();
			this.pictureBox6 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label19 = new System.Windows.Forms.Label();
			this.backupGroups = new System.Windows.Forms.TabPage();
			this.backupGroupsWhichLabel = new System.Windows.Forms.Label();
			this.label50 = new System.Windows.Forms.Label();
			this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
			this.backupGroupsSelectNone = new System.Windows.Forms.LinkLabel();
			this.backupGroupsSelectAll = new System.Windows.Forms.LinkLabel();
			this.backupGroupsItems = new System.Windows.Forms.ListBox();
			this.backupGroupsWhich = new System.Windows.Forms.CheckedListBox();
			this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
			this.backupGroupsAdd = new System.Windows.Forms.Button();
			this.backupGroupsRemove = new System.Windows.Forms.Button();
			this.localBackupsTab = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.addNotKeepLocal = new System.Windows.Forms.Button();
			this.removeNotKeepLocal = new System.Windows.Forms.Button();
			this.keepNotLocalBackupsList = new System.Windows.Forms.ListBox();
			this.label24 = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.keepLocalBackupCopy = new System.Windows.Forms.CheckBox();
			this.ignoredItemsTab = new System.Windows.Forms.TabPage();
			this.label35 = new System.Windows.Forms.Label();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.ignoredDirListBox = new System.Windows.Forms.ListBox();
			this.ignoredExtListBox = new System.Windows.Forms.ListBox();
			this.ignoreExtAddButton = new System.Windows.Forms.Button();
			this.ignoreExtRemoveButton = new System.Windows.Forms.Button();
			this.ignoreDirAddButton = new System.Windows.Forms.Button();
			this.ignoreDirRemoveButton = new System.Windows.Forms.Button();
			this.label23 = new System.Windows.Forms.Label();
			this.userTab = new System.Windows.Forms.TabPage();
			this.emailLabel = new System.Windows.Forms.Label();
			this.changePassBut = new System.Windows.Forms.Button();
			this.changeEmailBut = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.usernameLabel = new System.Windows.Forms.Label();
			this.currentIcon = new System.Windows.Forms.PictureBox();
			this.iconsPanel = new System.Windows.Forms.Panel();
			this.label9 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.buddyPermissionsTab = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
			this.label14 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.blockedBuddiesListBox = new System.Windows.Forms.ListBox();
			this.permittedBuddiesListBox = new System.Windows.Forms.ListBox();
			this.blockedBuddyAddButton = new System.Windows.Forms.Button();
			this.permittedBuddyAddButton = new System.Windows.Forms.Button();
			this.permitBlockedButton = new System.Windows.Forms.Button();
			this.blockPermittedButton = new System.Windows.Forms.Button();
			this.proxyHostSettings = new System.Windows.Forms.TabPage();
			this.proxyHostCurrentUsage = new System.Windows.Forms.Label();
			this.label27 = new System.Windows.Forms.Label();
			this.proxyPeerMonthlyGBLimit = new System.Windows.Forms.NumericUpDown();
			this.proxyPeerKbpsLimit = new System.Windows.Forms.NumericUpDown();
			this.proxyPeerMonthlyLimitCheck = new System.Windows.Forms.CheckBox();
			this.proxyPeerLimitCheck = new System.Windows.Forms.CheckBox();
			this.label36 = new System.Windows.Forms.Label();
			this.label34 = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.proxyPeerSetting = new System.Windows.Forms.ComboBox();
			this.label25 = new System.Windows.Forms.Label();
			this.limitsTab = new System.Windows.Forms.TabPage();
			this.limitDownloads = new System.Windows.Forms.NumericUpDown();
			this.limitUploads = new System.Windows.Forms.NumericUpDown();
			this.label33 = new System.Windows.Forms.Label();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.label32 = new System.Windows.Forms.Label();
			this.label31 = new System.Windows.Forms.Label();
			this.label28 = new System.Windows.Forms.Label();
			this.limitsTimeOut = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.label22 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.label20 = new System.Windows.Forms.Label();
			this.networkTab = new System.Windows.Forms.TabPage();
			this.groupBox8 = new System.Windows.Forms.GroupBox();
			this.manualProxy = new System.Windows.Forms.RadioButton();
			this.noProxy = new System.Windows.Forms.RadioButton();
			this.autoProxy = new System.Windows.Forms.RadioButton();
			this.httpProxyPort = new System.Windows.Forms.MaskedTextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.httpProxyServer = new System.Windows.Forms.TextBox();
			this.portsGroupBox = new System.Windows.Forms.GroupBox();
			this.udpServerPortTextBox = new System.Windows.Forms.MaskedTextBox();
			this.udpClientPortTextBox = new System.Windows.Forms.MaskedTextBox();
			this.tcpPortTextBox = new System.Windows.Forms.MaskedTextBox();
			this.chooseUniqueUDP = new System.Windows.Forms.CheckBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label16 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.upnpGroupBox = new System.Windows.Forms.GroupBox();
			this.upnpDetailsLink = new System.Windows.Forms.LinkLabel();
			this.upnpStatusLabel = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.upnpCheck = new System.Windows.Forms.CheckBox();
			this.advancedTab = new System.Windows.Forms.TabPage();
			this.useHardFlushes = new System.Windows.Forms.CheckBox();
			this.usbDriveBackup = new System.Windows.Forms.CheckBox();
			this.backOffLargeFiles = new System.Windows.Forms.CheckBox();
			this.useExplorerPlugin = new System.Windows.Forms.CheckBox();
			this.useSpecialPortsUPnP = new System.Windows.Forms.CheckBox();
			this.useSpecialPorts = new System.Windows.Forms.CheckBox();
			this.hiddenFilesCheck = new System.Windows.Forms.CheckBox();
			this.warnSize = new System.Windows.Forms.NumericUpDown();
			this.autoCleanHistory = new System.Windows.Forms.CheckBox();
			this.label13 = new System.Windows.Forms.Label();
			this.warnCheckBox = new System.Windows.Forms.CheckBox();
			this.cleanBackupsLen = new System.Windows.Forms.NumericUpDown();
			this.label12 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label11 = new System.Windows.Forms.Label();
			this.backupLocationTextBox = new System.Windows.Forms.TextBox();
			this.browseBackupLocButton = new System.Windows.Forms.Button();
			this.maskedTextBox1 = new System.Windows.Forms.MaskedTextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.backupsBut = new System.Windows.Forms.ToolStripButton();
			this.userBut = new System.Windows.Forms.ToolStripButton();
			this.buddiesBut = new System.Windows.Forms.ToolStripButton();
			this.networkBut = new System.Windows.Forms.ToolStripButton();
			this.advancedBut = new System.Windows.Forms.ToolStripButton();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.userSettingsTab.SuspendLayout();
			this.backupSettingsTab.SuspendLayout();
			this.tableLayoutPanel6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spacePic)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.copiesPic)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.failurePic)).BeginInit();
			this.backupSpaceTab.SuspendLayout();
			this.tableLayoutPanel5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.backupAllowance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
			this.backupGroups.SuspendLayout();
			this.tableLayoutPanel7.SuspendLayout();
			this.tableLayoutPanel9.SuspendLayout();
			this.tableLayoutPanel8.SuspendLayout();
			this.localBackupsTab.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.ignoredItemsTab.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.userTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.currentIcon)).BeginInit();
			this.buddyPermissionsTab.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.proxyHostSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.proxyPeerMonthlyGBLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.proxyPeerKbpsLimit)).BeginInit();
			this.limitsTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.limitDownloads)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.limitUploads)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.limitsTimeOut)).BeginInit();
			this.networkTab.SuspendLayout();
			this.groupBox8.SuspendLayout();
			this.portsGroupBox.SuspendLayout();
			this.upnpGroupBox.SuspendLayout();
			this.advancedTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.warnSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cleanBackupsLen)).BeginInit();
			this.groupBox4.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(137, 399);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 0;
			this.button1.Text = "OK";
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(218, 399);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 1;
			this.button2.Text = "Cancel";
			// 
			// userSettingsTab
			// 
			this.userSettingsTab.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.userSettingsTab.Controls.Add(this.backupSettingsTab);
			this.userSettingsTab.Controls.Add(this.backupSpaceTab);
			this.userSettingsTab.Controls.Add(this.backupGroups);
			this.userSettingsTab.Controls.Add(this.localBackupsTab);
			this.userSettingsTab.Controls.Add(this.ignoredItemsTab);
			this.userSettingsTab.Controls.Add(this.userTab);
			this.userSettingsTab.Controls.Add(this.buddyPermissionsTab);
			this.userSettingsTab.Controls.Add(this.proxyHostSettings);
			this.userSettingsTab.Controls.Add(this.limitsTab);
			this.userSettingsTab.Controls.Add(this.networkTab);
			this.userSettingsTab.Controls.Add(this.advancedTab);
			this.userSettingsTab.Location = new System.Drawing.Point(10, 62);
			this.userSettingsTab.Margin = new System.Windows.Forms.Padding(10, 10, 10, 0);
			this.userSettingsTab.Name = "userSettingsTab";
			this.userSettingsTab.SelectedIndex = 0;
			this.userSettingsTab.Size = new System.Drawing.Size(402, 331);
			this.userSettingsTab.TabIndex = 8;
			this.userSettingsTab.Deselecting += new System.Windows.Forms.TabControlCancelEventHandler(this.userSettingsTab_Deselecting);
			// 
			// backupSettingsTab
			// 
			this.backupSettingsTab.Controls.Add(this.tableLayoutPanel6);
			this.backupSettingsTab.Location = new System.Drawing.Point(4, 22);
			this.backupSettingsTab.Name = "backupSettingsTab";
			this.backupSettingsTab.Size = new System.Drawing.Size(394, 305);
			this.backupSettingsTab.TabIndex = 0;
			this.backupSettingsTab.Text = "Backup Safety";
			this.backupSettingsTab.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel6
			// 
			this.tableLayoutPanel6.ColumnCount = 3;
			this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 11.6129F));
			this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 88.3871F));
			this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 67F));
			this.tableLayoutPanel6.Controls.Add(this.label7, 0, 0);
			this.tableLayoutPanel6.Controls.Add(this.failureInfo, 1, 6);
			this.tableLayoutPanel6.Controls.Add(this.trackBar1, 0, 1);
			this.tableLayoutPanel6.Controls.Add(this.spaceInfo, 1, 5);
			this.tableLayoutPanel6.Controls.Add(this.spacePic, 0, 5);
			this.tableLayoutPanel6.Controls.Add(this.label29, 0, 2);
			this.tableLayoutPanel6.Controls.Add(this.copiesInfo, 1, 4);
			this.tableLayoutPanel6.Controls.Add(this.copiesPic, 0, 4);
			this.tableLayoutPanel6.Controls.Add(this.label30, 2, 2);
			this.tableLayoutPanel6.Controls.Add(this.failurePic, 0, 6);
			this.tableLayoutPanel6.Location = new System.Drawing.Point(12, 12);
			this.tableLayoutPanel6.Name = "tableLayoutPanel6";
			this.tableLayoutPanel6.RowCount = 7;
			this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
			this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
			this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
			this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.tableLayoutPanel6.Size = new System.Drawing.Size(371, 225);
			this.tableLayoutPanel6.TabIndex = 52;
			// 
			// label7
			// 
			this.tableLayoutPanel6.SetColumnSpan(this.label7, 3);
			this.label7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label7.ForeColor = System.Drawing.Color.Gray;
			this.label7.Location = new System.Drawing.Point(3, 0);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(365, 45);
			this.label7.TabIndex = 51;
			this.label7.Text = "This sets how safe your files are. Higher safety means more backup copies. This u" +
				"ses more space.";
			// 
			// failureInfo
			// 
			this.failureInfo.AutoSize = true;
			this.tableLayoutPanel6.SetColumnSpan(this.failureInfo, 2);
			this.failureInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.failureInfo.Location = new System.Drawing.Point(38, 200);
			this.failureInfo.Name = "failureInfo";
			this.failureInfo.Size = new System.Drawing.Size(330, 25);
			this.failureInfo.TabIndex = 46;
			this.failureInfo.Text = "[DYN] Failure of one buddy could result in lost files";
			this.failureInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// trackBar1
			// 
			this.trackBar1.BackColor = System.Drawing.Color.White;
			this.tableLayoutPanel6.SetColumnSpan(this.trackBar1, 3);
			this.trackBar1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trackBar1.LargeChange = 1;
			this.trackBar1.Location = new System.Drawing.Point(3, 48);
			this.trackBar1.Maximum = 3;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(365, 32);
			this.trackBar1.TabIndex = 38;
			this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
			// 
			// spaceInfo
			// 
			this.spaceInfo.AutoSize = true;
			this.tableLayoutPanel6.SetColumnSpan(this.spaceInfo, 2);
			this.spaceInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.spaceInfo.Location = new System.Drawing.Point(38, 175);
			this.spaceInfo.Name = "spaceInfo";
			this.spaceInfo.Size = new System.Drawing.Size(330, 25);
			this.spaceInfo.TabIndex = 45;
			this.spaceInfo.Text = "[DYN] Minimal amount of your drive used on your buddies";
			this.spaceInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// spacePic
			// 
			this.spacePic.Location = new System.Drawing.Point(3, 180);
			this.spacePic.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.spacePic.Name = "spacePic";
			this.spacePic.Size = new System.Drawing.Size(16, 16);
			this.spacePic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.spacePic.TabIndex = 48;
			this.spacePic.TabStop = false;
			// 
			// label29
			// 
			this.label29.AutoSize = true;
			this.label29.Location = new System.Drawing.Point(3, 83);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(27, 13);
			this.label29.TabIndex = 40;
			this.label29.Text = "Low";
			// 
			// copiesInfo
			// 
			this.copiesInfo.AutoSize = true;
			this.tableLayoutPanel6.SetColumnSpan(this.copiesInfo, 2);
			this.copiesInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.copiesInfo.Location = new System.Drawing.Point(38, 150);
			this.copiesInfo.Name = "copiesInfo";
			this.copiesInfo.Size = new System.Drawing.Size(330, 25);
			this.copiesInfo.TabIndex = 44;
			this.copiesInfo.Text = "[DYN] 1 copy of backups spread accross your buddies";
			this.copiesInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// copiesPic
			// 
			this.copiesPic.Image = ((System.Drawing.Image)(resourceManager.GetObject("copiesPic.Image")));
			this.copiesPic.Location = new System.Drawing.Point(3, 155);
			this.copiesPic.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.copiesPic.Name = "copiesPic";
			this.copiesPic.Size = new System.Drawing.Size(16, 16);
			this.copiesPic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.copiesPic.TabIndex = 47;
			this.copiesPic.TabStop = false;
			// 
			// label30
			// 
			this.label30.AutoSize = true;
			this.label30.Dock = System.Windows.Forms.DockStyle.Right;
			this.label30.Location = new System.Drawing.Point(339, 83);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(29, 18);
			this.label30.TabIndex = 41;
			this.label30.Text = "High";
			// 
			// failurePic
			// 
			this.failurePic.Location = new System.Drawing.Point(3, 205);
			this.failurePic.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.failurePic.Name = "failurePic";
			this.failurePic.Size = new System.Drawing.Size(16, 16);
			this.failurePic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.failurePic.TabIndex = 49;
			this.failurePic.TabStop = false;
			// 
			// backupSpaceTab
			// 
			this.backupSpaceTab.Controls.Add(this.tableLayoutPanel5);
			this.backupSpaceTab.Location = new System.Drawing.Point(4, 22);
			this.backupSpaceTab.Name = "backupSpaceTab";
			this.backupSpaceTab.Size = new System.Drawing.Size(394, 305);
			this.backupSpaceTab.TabIndex = 9;
			this.backupSpaceTab.Text = "Backup Space";
			this.backupSpaceTab.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel5
			// 
			this.tableLayoutPanel5.ColumnCount = 4;
			this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 131F));
			this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 73F));
			this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 34F));
			this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
			this.tableLayoutPanel5.Controls.Add(this.backupAllowance, 1, 1);
			this.tableLayoutPanel5.Controls.Add(this.label5, 0, 0);
			this.tableLayoutPanel5.Controls.Add(this.pictureBox6, 3, 1);
			this.tableLayoutPanel5.Controls.Add(this.label1, 0, 1);
			this.tableLayoutPanel5.Controls.Add(this.label19, 2, 1);
			this.tableLayoutPanel5.Location = new System.Drawing.Point(14, 15);
			this.tableLayoutPanel5.Name = "tableLayoutPanel5";
			this.tableLayoutPanel5.RowCount = 2;
			this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 57F));
			this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
			this.tableLayoutPanel5.Size = new System.Drawing.Size(358, 88);
			this.tableLayoutPanel5.TabIndex = 57;
			// 
			// backupAllowance
			// 
			this.backupAllowance.Dock = System.Windows.Forms.DockStyle.Fill;
			this.backupAllowance.Location = new System.Drawing.Point(131, 57);
			this.backupAllowance.Margin = new System.Windows.Forms.Padding(0);
			this.backupAllowance.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.backupAllowance.Name = "backupAllowance";
			this.backupAllowance.Size = new System.Drawing.Size(73, 20);
			this.backupAllowance.TabIndex = 58;
			this.backupAllowance.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.backupAllowance.ThousandsSeparator = true;
			// 
			// label5
			// 
			this.tableLayoutPanel5.SetColumnSpan(this.label5, 4);
			this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label5.ForeColor = System.Drawing.Color.Gray;
			this.label5.Location = new System.Drawing.Point(3, 0);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(352, 57);
			this.label5.TabIndex = 56;
			this.label5.Text = "This sets how much space you want to share with your buddies. The more you share," +
				" the more you can backup.";
			// 
			// pictureBox6
			// 
			this.pictureBox6.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox6.Image = ((System.Drawing.Image)(resourceManager.GetObject("pictureBox6.Image")));
			this.pictureBox6.Location = new System.Drawing.Point(241, 62);
			this.pictureBox6.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.pictureBox6.Name = "pictureBox6";
			this.pictureBox6.Size = new System.Drawing.Size(16, 16);
			this.pictureBox6.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox6.TabIndex = 55;
			this.pictureBox6.TabStop = false;
			this.pictureBox6.Click += new System.EventHandler(this.pictureBox6_Click_1);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Location = new System.Drawing.Point(3, 57);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(125, 31);
			this.label1.TabIndex = 52;
			this.label1.Text = "My Backup Space:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label19
			// 
			this.label19.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label19.Location = new System.Drawing.Point(207, 57);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(28, 31);
			this.label19.TabIndex = 54;
			this.label19.Text = "GB";
			this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// backupGroups
			// 
			this.backupGroups.Controls.Add(this.backupGroupsWhichLabel);
			this.backupGroups.Controls.Add(this.label50);
			this.backupGroups.Controls.Add(this.tableLayoutPanel7);
			this.backupGroups.Location = new System.Drawing.Point(4, 22);
			this.backupGroups.Name = "backupGroups";
			this.backupGroups.Size = new System.Drawing.Size(394, 305);
			this.backupGroups.TabIndex = 11;
			this.backupGroups.Text = "Backup Groups";
			this.backupGroups.UseVisualStyleBackColor = true;
			// 
			// backupGroupsWhichLabel
			// 
			this.backupGroupsWhichLabel.AutoSize = true;
			this.backupGroupsWhichLabel.Location = new System.Drawing.Point(195, 15);
			this.backupGroupsWhichLabel.Name = "backupGroupsWhichLabel";
			this.backupGroupsWhichLabel.Size = new System.Drawing.Size(89, 13);
			this.backupGroupsWhichLabel.TabIndex = 2;
			this.backupGroupsWhichLabel.Text = "Members of \"{0}\"";
			// 
			// label50
			// 
			this.label50.AutoSize = true;
			this.label50.Location = new System.Drawing.Point(19, 15);
			this.label50.Name = "label50";
			this.label50.Size = new System.Drawing.Size(81, 13);
			this.label50.TabIndex = 1;
			this.label50.Text = "Backup Groups";
			// 
			// tableLayoutPanel7
			// 
			this.tableLayoutPanel7.ColumnCount = 2;
			this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel7.Controls.Add(this.tableLayoutPanel9, 1, 1);
			this.tableLayoutPanel7.Controls.Add(this.backupGroupsItems, 0, 0);
			this.tableLayoutPanel7.Controls.Add(this.backupGroupsWhich, 1, 0);
			this.tableLayoutPanel7.Controls.Add(this.tableLayoutPanel8, 0, 1);
			this.tableLayoutPanel7.Location = new System.Drawing.Point(16, 34);
			this.tableLayoutPanel7.Name = "tableLayoutPanel7";
			this.tableLayoutPanel7.RowCount = 2;
			this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 83.25581F));
			this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 16.74419F));
			this.tableLayoutPanel7.Size = new System.Drawing.Size(358, 215);
			this.tableLayoutPanel7.TabIndex = 0;
			// 
			// tableLayoutPanel9
			// 
			this.tableLayoutPanel9.ColumnCount = 2;
			this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel9.Controls.Add(this.backupGroupsSelectNone, 1, 0);
			this.tableLayoutPanel9.Controls.Add(this.backupGroupsSelectAll, 0, 0);
			this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel9.Location = new System.Drawing.Point(182, 181);
			this.tableLayoutPanel9.Name = "tableLayoutPanel9";
			this.tableLayoutPanel9.RowCount = 1;
			this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel9.Size = new System.Drawing.Size(173, 31);
			this.tableLayoutPanel9.TabIndex = 4;
			// 
			// backupGroupsSelectNone
			// 
			this.backupGroupsSelectNone.AutoSize = true;
			this.backupGroupsSelectNone.Location = new System.Drawing.Point(89, 0);
			this.backupGroupsSelectNone.Name = "backupGroupsSelectNone";
			this.backupGroupsSelectNone.Size = new System.Drawing.Size(63, 13);
			this.backupGroupsSelectNone.TabIndex = 1;
			this.backupGroupsSelectNone.TabStop = true;
			this.backupGroupsSelectNone.Text = "Unselect All";
			this.backupGroupsSelectNone.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.backupGroupsSelectNone_LinkClicked);
			// 
			// backupGroupsSelectAll
			// 
			this.backupGroupsSelectAll.AutoSize = true;
			this.backupGroupsSelectAll.Dock = System.Windows.Forms.DockStyle.Right;
			this.backupGroupsSelectAll.Location = new System.Drawing.Point(32, 0);
			this.backupGroupsSelectAll.Name = "backupGroupsSelectAll";
			this.backupGroupsSelectAll.Size = new System.Drawing.Size(51, 31);
			this.backupGroupsSelectAll.TabIndex = 0;
			this.backupGroupsSelectAll.TabStop = true;
			this.backupGroupsSelectAll.Text = "Select All";
			this.backupGroupsSelectAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.backupGroupsSelectAll_LinkClicked);
			// 
			// backupGroupsItems
			// 
			this.backupGroupsItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.backupGroupsItems.FormattingEnabled = true;
			this.backupGroupsItems.Location = new System.Drawing.Point(3, 3);
			this.backupGroupsItems.Name = "backupGroupsItems";
			this.backupGroupsItems.Size = new System.Drawing.Size(173, 160);
			this.backupGroupsItems.TabIndex = 0;
			this.backupGroupsItems.SelectedIndexChanged += new System.EventHandler(this.backupGroupsItems_SelectedIndexChanged);
			// 
			// backupGroupsWhich
			// 
			this.backupGroupsWhich.CheckOnClick = true;
			this.backupGroupsWhich.Dock = System.Windows.Forms.DockStyle.Fill;
			this.backupGroupsWhich.FormattingEnabled = true;
			this.backupGroupsWhich.Location = new System.Drawing.Point(182, 3);
			this.backupGroupsWhich.Name = "backupGroupsWhich";
			this.backupGroupsWhich.Size = new System.Drawing.Size(173, 169);
			this.backupGroupsWhich.TabIndex = 1;
			this.backupGroupsWhich.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.backupGroupsWhich_ItemCheck);
			// 
			// tableLayoutPanel8
			// 
			this.tableLayoutPanel8.ColumnCount = 2;
			this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel8.Controls.Add(this.backupGroupsAdd, 0, 0);
			this.tableLayoutPanel8.Controls.Add(this.backupGroupsRemove, 1, 0);
			this.tableLayoutPanel8.Location = new System.Drawing.Point(3, 181);
			this.tableLayoutPanel8.Name = "tableLayoutPanel8";
			this.tableLayoutPanel8.RowCount = 1;
			this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel8.Size = new System.Drawing.Size(173, 31);
			this.tableLayoutPanel8.TabIndex = 3;
			// 
			// backupGroupsAdd
			// 
			this.backupGroupsAdd.Location = new System.Drawing.Point(3, 3);
			this.backupGroupsAdd.Name = "backupGroupsAdd";
			this.backupGroupsAdd.Size = new System.Drawing.Size(75, 24);
			this.backupGroupsAdd.TabIndex = 2;
			this.backupGroupsAdd.Text = "Add";
			this.backupGroupsAdd.UseVisualStyleBackColor = true;
			this.backupGroupsAdd.Click += new System.EventHandler(this.backupGroupsAdd_Click);
			// 
			// backupGroupsRemove
			// 
			this.backupGroupsRemove.Location = new System.Drawing.Point(89, 3);
			this.backupGroupsRemove.Name = "backupGroupsRemove";
			this.backupGroupsRemove.Size = new System.Drawing.Size(75, 24);
			this.backupGroupsRemove.TabIndex = 3;
			this.backupGroupsRemove.Text = "Remove";
			this.backupGroupsRemove.UseVisualStyleBackColor = true;
			this.backupGroupsRemove.Click += new System.EventHandler(this.backupGroupsRemove_Click);
			// 
			// localBackupsTab
			// 
			this.localBackupsTab.Controls.Add(this.tableLayoutPanel3);
			this.localBackupsTab.Controls.Add(this.pictureBox2);
			this.localBackupsTab.Controls.Add(this.keepLocalBackupCopy);
			this.localBackupsTab.Location = new System.Drawing.Point(4, 22);
			this.localBackupsTab.Name = "localBackupsTab";
			this.localBackupsTab.Size = new System.Drawing.Size(394, 305);
			this.localBackupsTab.TabIndex = 8;
			this.localBackupsTab.Text = "Local Backups";
			this.localBackupsTab.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.ColumnCount = 3;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 25.77904F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 74.22096F));
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 49F));
			this.tableLayoutPanel3.Controls.Add(this.addNotKeepLocal, 0, 2);
			this.tableLayoutPanel3.Controls.Add(this.removeNotKeepLocal, 1, 2);
			this.tableLayoutPanel3.Controls.Add(this.keepNotLocalBackupsList, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this.label24, 0, 0);
			this.tableLayoutPanel3.Location = new System.Drawing.Point(9, 37);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 3;
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 10.71429F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 89.28571F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel3.Size = new System.Drawing.Size(374, 217);
			this.tableLayoutPanel3.TabIndex = 8;
			// 
			// addNotKeepLocal
			// 
			this.addNotKeepLocal.Location = new System.Drawing.Point(3, 190);
			this.addNotKeepLocal.Name = "addNotKeepLocal";
			this.addNotKeepLocal.Size = new System.Drawing.Size(75, 23);
			this.addNotKeepLocal.TabIndex = 4;
			this.addNotKeepLocal.Text = "Add";
			this.addNotKeepLocal.UseVisualStyleBackColor = true;
			this.addNotKeepLocal.Click += new System.EventHandler(this.addNotKeepLocal_Click);
			// 
			// removeNotKeepLocal
			// 
			this.removeNotKeepLocal.Enabled = false;
			this.removeNotKeepLocal.Location = new System.Drawing.Point(86, 190);
			this.removeNotKeepLocal.Name = "removeNotKeepLocal";
			this.removeNotKeepLocal.Size = new System.Drawing.Size(75, 23);
			this.removeNotKeepLocal.TabIndex = 5;
			this.removeNotKeepLocal.Text = "Remove";
			this.removeNotKeepLocal.UseVisualStyleBackColor = true;
			this.removeNotKeepLocal.Click += new System.EventHandler(this.removeNotKeepLocal_Click);
			// 
			// keepNotLocalBackupsList
			// 
			this.tableLayoutPanel3.SetColumnSpan(this.keepNotLocalBackupsList, 3);
			this.keepNotLocalBackupsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.keepNotLocalBackupsList.FormattingEnabled = true;
			this.keepNotLocalBackupsList.Location = new System.Drawing.Point(3, 23);
			this.keepNotLocalBackupsList.Name = "keepNotLocalBackupsList";
			this.keepNotLocalBackupsList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.keepNotLocalBackupsList.Size = new System.Drawing.Size(368, 160);
			this.keepNotLocalBackupsList.TabIndex = 6;
			this.keepNotLocalBackupsList.SelectedIndexChanged += new System.EventHandler(this.keepNotLocalBackupsList_SelectedIndexChanged);
			// 
			// label24
			// 
			this.label24.AutoSize = true;
			this.tableLayoutPanel3.SetColumnSpan(this.label24, 3);
			this.label24.Location = new System.Drawing.Point(3, 0);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(242, 13);
			this.label24.TabIndex = 2;
			this.label24.Text = "Don\'t keep local backups for the following folders:";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pictureBox2.Image = ((System.Drawing.Image)(resourceManager.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(181, 12);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(16, 16);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox2.TabIndex = 3;
			this.pictureBox2.TabStop = false;
			this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
			// 
			// keepLocalBackupCopy
			// 
			this.keepLocalBackupCopy.AutoSize = true;
			this.keepLocalBackupCopy.Checked = true;
			this.keepLocalBackupCopy.CheckState = System.Windows.Forms.CheckState.Checked;
			this.keepLocalBackupCopy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.keepLocalBackupCopy.Location = new System.Drawing.Point(10, 10);
			this.keepLocalBackupCopy.Name = "keepLocalBackupCopy";
			this.keepLocalBackupCopy.Size = new System.Drawing.Size(155, 18);
			this.keepLocalBackupCopy.TabIndex = 0;
			this.keepLocalBackupCopy.Text = "Keep local backup copies";
			this.keepLocalBackupCopy.UseVisualStyleBackColor = true;
			this.keepLocalBackupCopy.CheckedChanged += new System.EventHandler(this.keepLocalBackupCopy_CheckedChanged);
			// 
			// ignoredItemsTab
			// 
			this.ignoredItemsTab.Controls.Add(this.label35);
			this.ignoredItemsTab.Controls.Add(this.tableLayoutPanel2);
			this.ignoredItemsTab.Controls.Add(this.label23);
			this.ignoredItemsTab.Location = new System.Drawing.Point(4, 22);
			this.ignoredItemsTab.Name = "ignoredItemsTab";
			this.ignoredItemsTab.Size = new System.Drawing.Size(394, 305);
			this.ignoredItemsTab.TabIndex = 4;
			this.ignoredItemsTab.Text = "Ignored Items";
			this.ignoredItemsTab.UseVisualStyleBackColor = true;
			// 
			// label35
			// 
			this.label35.AutoSize = true;
			this.label35.Location = new System.Drawing.Point(202, 10);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(159, 13);
			this.label35.TabIndex = 18;
			this.label35.Text = "Ignore folders with these names:";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 5;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 19F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 85F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 92F));
			this.tableLayoutPanel2.Controls.Add(this.ignoredDirListBox, 3, 0);
			this.tableLayoutPanel2.Controls.Add(this.ignoredExtListBox, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.ignoreExtAddButton, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.ignoreExtRemoveButton, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.ignoreDirAddButton, 3, 1);
			this.tableLayoutPanel2.Controls.Add(this.ignoreDirRemoveButton, 4, 1);
			this.tableLayoutPanel2.Location = new System.Drawing.Point(13, 35);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85.91549F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 14.08451F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(366, 213);
			this.tableLayoutPanel2.TabIndex = 17;
			// 
			// ignoredDirListBox
			// 
			this.tableLayoutPanel2.SetColumnSpan(this.ignoredDirListBox, 2);
			this.ignoredDirListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ignoredDirListBox.HorizontalScrollbar = true;
			this.ignoredDirListBox.Location = new System.Drawing.Point(192, 3);
			this.ignoredDirListBox.Name = "ignoredDirListBox";
			this.ignoredDirListBox.Size = new System.Drawing.Size(171, 173);
			this.ignoredDirListBox.TabIndex = 18;
			// 
			// ignoredExtListBox
			// 
			this.tableLayoutPanel2.SetColumnSpan(this.ignoredExtListBox, 2);
			this.ignoredExtListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ignoredExtListBox.HorizontalScrollbar = true;
			this.ignoredExtListBox.Location = new System.Drawing.Point(3, 3);
			this.ignoredExtListBox.Name = "ignoredExtListBox";
			this.ignoredExtListBox.Size = new System.Drawing.Size(164, 173);
			this.ignoredExtListBox.TabIndex = 12;
			// 
			// ignoreExtAddButton
			// 
			this.ignoreExtAddButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ignoreExtAddButton.AutoSize = true;
			this.ignoreExtAddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ignoreExtAddButton.Location = new System.Drawing.Point(12, 186);
			this.ignoreExtAddButton.Name = "ignoreExtAddButton";
			this.ignoreExtAddButton.Size = new System.Drawing.Size(61, 24);
			this.ignoreExtAddButton.TabIndex = 14;
			this.ignoreExtAddButton.Text = "Add";
			this.ignoreExtAddButton.Click += new System.EventHandler(this.ignoreExtAddButton_Click);
			// 
			// ignoreExtRemoveButton
			// 
			this.ignoreExtRemoveButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ignoreExtRemoveButton.AutoSize = true;
			this.ignoreExtRemoveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ignoreExtRemoveButton.Location = new System.Drawing.Point(97, 186);
			this.ignoreExtRemoveButton.Name = "ignoreExtRemoveButton";
			this.ignoreExtRemoveButton.Size = new System.Drawing.Size(61, 24);
			this.ignoreExtRemoveButton.TabIndex = 15;
			this.ignoreExtRemoveButton.Text = "Remove";
			this.ignoreExtRemoveButton.Click += new System.EventHandler(this.ignoreExtRemoveButton_Click);
			// 
			// ignoreDirAddButton
			// 
			this.ignoreDirAddButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ignoreDirAddButton.AutoSize = true;
			this.ignoreDirAddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ignoreDirAddButton.Location = new System.Drawing.Point(201, 186);
			this.ignoreDirAddButton.Name = "ignoreDirAddButton";
			this.ignoreDirAddButton.Size = new System.Drawing.Size(61, 24);
			this.ignoreDirAddButton.TabIndex = 16;
			this.ignoreDirAddButton.Text = "Add";
			this.ignoreDirAddButton.Click += new System.EventHandler(this.ignoreDirAddButton_Click);
			// 
			// ignoreDirRemoveButton
			// 
			this.ignoreDirRemoveButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.ignoreDirRemoveButton.AutoSize = true;
			this.ignoreDirRemoveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.ignoreDirRemoveButton.Location = new System.Drawing.Point(289, 186);
			this.ignoreDirRemoveButton.Name = "ignoreDirRemoveButton";
			this.ignoreDirRemoveButton.Size = new System.Drawing.Size(61, 24);
			this.ignoreDirRemoveButton.TabIndex = 17;
			this.ignoreDirRemoveButton.Text = "Remove";
			this.ignoreDirRemoveButton.Click += new System.EventHandler(this.ignoreDirRemoveButton_Click);
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(10, 10);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(165, 13);
			this.label23.TabIndex = 16;
			this.label23.Text = "Ignore files with these extensions:";
			// 
			// userTab
			// 
			this.userTab.Controls.Add(this.emailLabel);
			this.userTab.Controls.Add(this.changePassBut);
			this.userTab.Controls.Add(this.changeEmailBut);
			this.userTab.Controls.Add(this.label10);
			this.userTab.Controls.Add(this.usernameLabel);
			this.userTab.Controls.Add(this.currentIcon);
			this.userTab.Controls.Add(this.iconsPanel);
			this.userTab.Controls.Add(this.label9);
			this.userTab.Controls.Add(this.label8);
			this.userTab.Location = new System.Drawing.Point(4, 22);
			this.userTab.Name = "userTab";
			this.userTab.Size = new System.Drawing.Size(394, 305);
			this.userTab.TabIndex = 5;
			this.userTab.Text = "User Settings";
			this.userTab.UseVisualStyleBackColor = true;
			// 
			// emailLabel
			// 
			this.emailLabel.AutoSize = true;
			this.emailLabel.Location = new System.Drawing.Point(73, 33);
			this.emailLabel.Name = "emailLabel";
			this.emailLabel.Size = new System.Drawing.Size(41, 13);
			this.emailLabel.TabIndex = 9;
			this.emailLabel.Text = "label25";
			// 
			// changePassBut
			// 
			this.changePassBut.Location = new System.Drawing.Point(120, 57);
			this.changePassBut.Name = "changePassBut";
			this.changePassBut.Size = new System.Drawing.Size(119, 23);
			this.changePassBut.TabIndex = 8;
			this.changePassBut.Text = "Change Password";
			this.changePassBut.UseVisualStyleBackColor = true;
			this.changePassBut.Click += new System.EventHandler(this.changePassBut_Click);
			// 
			// changeEmailBut
			// 
			this.changeEmailBut.Location = new System.Drawing.Point(13, 57);
			this.changeEmailBut.Name = "changeEmailBut";
			this.changeEmailBut.Size = new System.Drawing.Size(101, 23);
			this.changeEmailBut.TabIndex = 7;
			this.changeEmailBut.Text = "Change Email";
			this.changeEmailBut.UseVisualStyleBackColor = true;
			this.changeEmailBut.Click += new System.EventHandler(this.changeEmailBut_Click);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(10, 33);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(35, 13);
			this.label10.TabIndex = 6;
			this.label10.Text = "Email:";
			// 
			// usernameLabel
			// 
			this.usernameLabel.AutoSize = true;
			this.usernameLabel.Location = new System.Drawing.Point(73, 11);
			this.usernameLabel.Name = "usernameLabel";
			this.usernameLabel.Size = new System.Drawing.Size(41, 13);
			this.usernameLabel.TabIndex = 5;
			this.usernameLabel.Text = "label25";
			// 
			// currentIcon
			// 
			this.currentIcon.Location = new System.Drawing.Point(331, 10);
			this.currentIcon.Name = "currentIcon";
			this.currentIcon.Size = new System.Drawing.Size(48, 48);
			this.currentIcon.TabIndex = 4;
			this.currentIcon.TabStop = false;
			// 
			// iconsPanel
			// 
			this.iconsPanel.Location = new System.Drawing.Point(13, 120);
			this.iconsPanel.Margin = new System.Windows.Forms.Padding(8);
			this.iconsPanel.Name = "iconsPanel";
			this.iconsPanel.Size = new System.Drawing.Size(366, 172);
			this.iconsPanel.TabIndex = 3;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(10, 99);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(248, 13);
			this.label9.TabIndex = 2;
			this.label9.Text = "Choose your user picture that your buddies will see:";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(10, 10);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(58, 13);
			this.label8.TabIndex = 0;
			this.label8.Text = "Username:";
			// 
			// buddyPermissionsTab
			// 
			this.buddyPermissionsTab.Controls.Add(this.tableLayoutPanel4);
			this.buddyPermissionsTab.Location = new System.Drawing.Point(4, 22);
			this.buddyPermissionsTab.Name = "buddyPermissionsTab";
			this.buddyPermissionsTab.Size = new System.Drawing.Size(394, 305);
			this.buddyPermissionsTab.TabIndex = 3;
			this.buddyPermissionsTab.Text = "Buddy Permissions";
			this.buddyPermissionsTab.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel4
			// 
			this.tableLayoutPanel4.ColumnCount = 3;
			this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65.625F));
			this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34.375F));
			this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 160F));
			this.tableLayoutPanel4.Controls.Add(this.label14, 0, 0);
			this.tableLayoutPanel4.Controls.Add(this.label18, 2, 0);
			this.tableLayoutPanel4.Controls.Add(this.blockedBuddiesListBox, 0, 1);
			this.tableLayoutPanel4.Controls.Add(this.permittedBuddiesListBox, 2, 1);
			this.tableLayoutPanel4.Controls.Add(this.blockedBuddyAddButton, 0, 4);
			this.tableLayoutPanel4.Controls.Add(this.permittedBuddyAddButton, 2, 4);
			this.tableLayoutPanel4.Controls.Add(this.permitBlockedButton, 1, 3);
			this.tableLayoutPanel4.Controls.Add(this.blockPermittedButton, 1, 2);
			this.tableLayoutPanel4.Location = new System.Drawing.Point(8, 3);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			this.tableLayoutPanel4.RowCount = 5;
			this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 72F));
			this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
			this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 103F));
			this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel4.Size = new System.Drawing.Size(384, 258);
			this.tableLayoutPanel4.TabIndex = 13;
			// 
			// label14
			// 
			this.label14.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label14.Location = new System.Drawing.Point(3, 3);
			this.label14.Margin = new System.Windows.Forms.Padding(3);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(141, 14);
			this.label14.TabIndex = 7;
			this.label14.Text = "Blocked users";
			this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.label14.Click += new System.EventHandler(this.label14_Click);
			// 
			// label18
			// 
			this.label18.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label18.Location = new System.Drawing.Point(227, 0);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(154, 20);
			this.label18.TabIndex = 10;
			this.label18.Text = "Permitted users";
			this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// blockedBuddiesListBox
			// 
			this.blockedBuddiesListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.blockedBuddiesListBox.HorizontalScrollbar = true;
			this.blockedBuddiesListBox.Location = new System.Drawing.Point(3, 23);
			this.blockedBuddiesListBox.Name = "blockedBuddiesListBox";
			this.tableLayoutPanel4.SetRowSpan(this.blockedBuddiesListBox, 3);
			this.blockedBuddiesListBox.Size = new System.Drawing.Size(141, 199);
			this.blockedBuddiesListBox.TabIndex = 1;
			// 
			// permittedBuddiesListBox
			// 
			this.permittedBuddiesListBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.permittedBuddiesListBox.HorizontalScrollbar = true;
			this.permittedBuddiesListBox.Location = new System.Drawing.Point(227, 23);
			this.permittedBuddiesListBox.Name = "permittedBuddiesListBox";
			this.tableLayoutPanel4.SetRowSpan(this.permittedBuddiesListBox, 3);
			this.permittedBuddiesListBox.Size = new System.Drawing.Size(154, 199);
			this.permittedBuddiesListBox.TabIndex = 9;
			// 
			// blockedBuddyAddButton
			// 
			this.blockedBuddyAddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.blockedBuddyAddButton.Location = new System.Drawing.Point(3, 229);
			this.blockedBuddyAddButton.Name = "blockedBuddyAddButton";
			this.blockedBuddyAddButton.Size = new System.Drawing.Size(64, 24);
			this.blockedBuddyAddButton.TabIndex = 3;
			this.blockedBuddyAddButton.Text = "Add";
			this.blockedBuddyAddButton.Click += new System.EventHandler(this.blockedBuddyAddButton_Click);
			// 
			// permittedBuddyAddButton
			// 
			this.permittedBuddyAddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.permittedBuddyAddButton.Location = new System.Drawing.Point(227, 229);
			this.permittedBuddyAddButton.Name = "permittedBuddyAddButton";
			this.permittedBuddyAddButton.Size = new System.Drawing.Size(64, 24);
			this.permittedBuddyAddButton.TabIndex = 11;
			this.permittedBuddyAddButton.Text = "Add";
			this.permittedBuddyAddButton.Click += new System.EventHandler(this.permittedBuddyAddButton_Click);
			// 
			// permitBlockedButton
			// 
			this.permitBlockedButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.permitBlockedButton.Location = new System.Drawing.Point(150, 126);
			this.permitBlockedButton.Name = "permitBlockedButton";
			this.permitBlockedButton.Size = new System.Drawing.Size(71, 24);
			this.permitBlockedButton.TabIndex = 4;
			this.permitBlockedButton.Text = "Permit -->";
			this.permitBlockedButton.Click += new System.EventHandler(this.permitBlockedButton_Click);
			// 
			// blockPermittedButton
			// 
			this.blockPermittedButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.blockPermittedButton.Location = new System.Drawing.Point(150, 95);
			this.blockPermittedButton.Name = "blockPermittedButton";
			this.blockPermittedButton.Size = new System.Drawing.Size(71, 24);
			this.blockPermittedButton.TabIndex = 12;
			this.blockPermittedButton.Text = "<-- Block";
			this.blockPermittedButton.Click += new System.EventHandler(this.blockPermittedButton_Click);
			// 
			// proxyHostSettings
			// 
			this.proxyHostSettings.Controls.Add(this.proxyHostCurrentUsage);
			this.proxyHostSettings.Controls.Add(this.label27);
			this.proxyHostSettings.Controls.Add(this.proxyPeerMonthlyGBLimit);
			this.proxyHostSettings.Controls.Add(this.proxyPeerKbpsLimit);
			this.proxyHostSettings.Controls.Add(this.proxyPeerMonthlyLimitCheck);
			this.proxyHostSettings.Controls.Add(this.proxyPeerLimitCheck);
			this.proxyHostSettings.Controls.Add(this.label36);
			this.proxyHostSettings.Controls.Add(this.label34);
			this.proxyHostSettings.Controls.Add(this.label26);
			this.proxyHostSettings.Controls.Add(this.proxyPeerSetting);
			this.proxyHostSettings.Controls.Add(this.label25);
			this.proxyHostSettings.Location = new System.Drawing.Point(4, 22);
			this.proxyHostSettings.Name = "proxyHostSettings";
			this.proxyHostSettings.Padding = new System.Windows.Forms.Padding(3);
			this.proxyHostSettings.Size = new System.Drawing.Size(394, 305);
			this.proxyHostSettings.TabIndex = 10;
			this.proxyHostSettings.Text = "Buddy Connect";
			this.proxyHostSettings.UseVisualStyleBackColor = true;
			// 
			// proxyHostCurrentUsage
			// 
			this.proxyHostCurrentUsage.AutoSize = true;
			this.proxyHostCurrentUsage.Location = new System.Drawing.Point(164, 175);
			this.proxyHostCurrentUsage.Name = "proxyHostCurrentUsage";
			this.proxyHostCurrentUsage.Size = new System.Drawing.Size(46, 13);
			this.proxyHostCurrentUsage.TabIndex = 71;
			this.proxyHostCurrentUsage.Text = "2.65 GB";
			// 
			// label27
			// 
			this.label27.AutoSize = true;
			this.label27.Location = new System.Drawing.Point(6, 175);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(92, 13);
			this.label27.TabIndex = 70;
			this.label27.Text = "Usage this month:";
			// 
			// proxyPeerMonthlyGBLimit
			// 
			this.proxyPeerMonthlyGBLimit.Location = new System.Drawing.Point(167, 134);
			this.proxyPeerMonthlyGBLimit.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
			this.proxyPeerMonthlyGBLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.proxyPeerMonthlyGBLimit.Name = "proxyPeerMonthlyGBLimit";
			this.proxyPeerMonthlyGBLimit.Size = new System.Drawing.Size(60, 20);
			this.proxyPeerMonthlyGBLimit.TabIndex = 69;
			this.proxyPeerMonthlyGBLimit.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// proxyPeerKbpsLimit
			// 
			this.proxyPeerKbpsLimit.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.proxyPeerKbpsLimit.Location = new System.Drawing.Point(167, 99);
			this.proxyPeerKbpsLimit.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
			this.proxyPeerKbpsLimit.Minimum = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.proxyPeerKbpsLimit.Name = "proxyPeerKbpsLimit";
			this.proxyPeerKbpsLimit.Size = new System.Drawing.Size(60, 20);
			this.proxyPeerKbpsLimit.TabIndex = 68;
			this.proxyPeerKbpsLimit.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
			// 
			// proxyPeerMonthlyLimitCheck
			// 
			this.proxyPeerMonthlyLimitCheck.AutoSize = true;
			this.proxyPeerMonthlyLimitCheck.Checked = true;
			this.proxyPeerMonthlyLimitCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.proxyPeerMonthlyLimitCheck.Location = new System.Drawing.Point(9, 135);
			this.proxyPeerMonthlyLimitCheck.Name = "proxyPeerMonthlyLimitCheck";
			this.proxyPeerMonthlyLimitCheck.Size = new System.Drawing.Size(133, 17);
			this.proxyPeerMonthlyLimitCheck.TabIndex = 67;
			this.proxyPeerMonthlyLimitCheck.Text = "Limit monthly usage to:";
			this.proxyPeerMonthlyLimitCheck.UseVisualStyleBackColor = true;
			this.proxyPeerMonthlyLimitCheck.CheckedChanged += new System.EventHandler(this.proxyHostItemsChanged);
			// 
			// proxyPeerLimitCheck
			// 
			this.proxyPeerLimitCheck.AutoSize = true;
			this.proxyPeerLimitCheck.Checked = true;
			this.proxyPeerLimitCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.proxyPeerLimitCheck.Location = new System.Drawing.Point(9, 100);
			this.proxyPeerLimitCheck.Name = "proxyPeerLimitCheck";
			this.proxyPeerLimitCheck.Size = new System.Drawing.Size(132, 17);
			this.proxyPeerLimitCheck.TabIndex = 66;
			this.proxyPeerLimitCheck.Text = "Limit internet usage to:";
			this.proxyPeerLimitCheck.UseVisualStyleBackColor = true;
			this.proxyPeerLimitCheck.CheckedChanged += new System.EventHandler(this.proxyHostItemsChanged);
			// 
			// label36
			// 
			this.label36.AutoSize = true;
			this.label36.Location = new System.Drawing.Point(233, 136);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(22, 13);
			this.label36.TabIndex = 65;
			this.label36.Text = "GB";
			// 
			// label34
			// 
			this.label34.AutoSize = true;
			this.label34.Location = new System.Drawing.Point(233, 101);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(79, 13);
			this.label34.TabIndex = 62;
			this.label34.Text = "kilobits/second";
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(6, 64);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(109, 13);
			this.label26.TabIndex = 59;
			this.label26.Text = "Help people connect:";
			// 
			// proxyPeerSetting
			// 
			this.proxyPeerSetting.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.proxyPeerSetting.FormattingEnabled = true;
			this.proxyPeerSetting.Items.AddRange(new object[] {
            "No",
            "Just my Buddies",
            "Anyone using DalnoVan"});
			this.proxyPeerSetting.Location = new System.Drawing.Point(167, 61);
			this.proxyPeerSetting.Name = "proxyPeerSetting";
			this.proxyPeerSetting.Size = new System.Drawing.Size(183, 21);
			this.proxyPeerSetting.TabIndex = 58;
			this.proxyPeerSetting.SelectedIndexChanged += new System.EventHandler(this.proxyHostItemsChanged);
			// 
			// label25
			// 
			this.label25.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label25.ForeColor = System.Drawing.Color.Gray;
			this.label25.Location = new System.Drawing.Point(6, 12);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(382, 34);
			this.label25.TabIndex = 52;
			this.label25.Text = "You can optionally help your buddies connect to each other even if they\'re behind" +
				" a firewall. This will use your broadband connection.";
			// 
			// limitsTab
			// 
			this.limitsTab.Controls.Add(this.limitDownloads);
			this.limitsTab.Controls.Add(this.limitUploads);
			this.limitsTab.Controls.Add(this.label33);
			this.limitsTab.Controls.Add(this.comboBox1);
			this.limitsTab.Controls.Add(this.label32);
			this.limitsTab.Controls.Add(this.label31);
			this.limitsTab.Controls.Add(this.label28);
			this.limitsTab.Controls.Add(this.limitsTimeOut);
			this.limitsTab.Controls.Add(this.label2);
			this.limitsTab.Controls.Add(this.label22);
			this.limitsTab.Controls.Add(this.label21);
			this.limitsTab.Controls.Add(this.label20);
			this.limitsTab.Location = new System.Drawing.Point(4, 22);
			this.limitsTab.Name = "limitsTab";
			this.limitsTab.Size = new System.Drawing.Size(394, 305);
			this.limitsTab.TabIndex = 7;
			this.limitsTab.Text = "Bandwidth Limits";
			this.limitsTab.UseVisualStyleBackColor = true;
			// 
			// limitDownloads
			// 
			this.limitDownloads.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.limitDownloads.Location = new System.Drawing.Point(141, 79);
			this.limitDownloads.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
			this.limitDownloads.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.limitDownloads.Name = "limitDownloads";
			this.limitDownloads.Size = new System.Drawing.Size(60, 20);
			this.limitDownloads.TabIndex = 60;
			this.limitDownloads.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			// 
			// limitUploads
			// 
			this.limitUploads.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
			this.limitUploads.Location = new System.Drawing.Point(141, 49);
			this.limitUploads.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
			this.limitUploads.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.limitUploads.Name = "limitUploads";
			this.limitUploads.Size = new System.Drawing.Size(60, 20);
			this.limitUploads.TabIndex = 59;
			this.limitUploads.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
			// 
			// label33
			// 
			this.label33.AutoSize = true;
			this.label33.Location = new System.Drawing.Point(10, 10);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(101, 13);
			this.label33.TabIndex = 58;
			this.label33.Text = "Limit internet usage:";
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.FormattingEnabled = true;
			this.comboBox1.Items.AddRange(new object[] {
            "Whenever I\'m using my computer",
            "Always",
            "Never"});
			this.comboBox1.Location = new System.Drawing.Point(141, 7);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(214, 21);
			this.comboBox1.TabIndex = 57;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
			// 
			// label32
			// 
			this.label32.AutoSize = true;
			this.label32.Location = new System.Drawing.Point(10, 81);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(110, 13);
			this.label32.TabIndex = 56;
			this.label32.Text = "Download speed limit:";
			// 
			// label31
			// 
			this.label31.AutoSize = true;
			this.label31.Location = new System.Drawing.Point(10, 51);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(96, 13);
			this.label31.TabIndex = 55;
			this.label31.Text = "Upload speed limit:";
			// 
			// label28
			// 
			this.label28.AutoSize = true;
			this.label28.Location = new System.Drawing.Point(207, 111);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(43, 13);
			this.label28.TabIndex = 54;
			this.label28.Text = "minutes";
			// 
			// limitsTimeOut
			// 
			this.limitsTimeOut.Location = new System.Drawing.Point(141, 109);
			this.limitsTimeOut.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.limitsTimeOut.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.limitsTimeOut.Name = "limitsTimeOut";
			this.limitsTimeOut.Size = new System.Drawing.Size(60, 20);
			this.limitsTimeOut.TabIndex = 53;
			this.limitsTimeOut.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(10, 111);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(51, 13);
			this.label2.TabIndex = 52;
			this.label2.Text = "Time out:";
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(153, 227);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(205, 13);
			this.label22.TabIndex = 47;
			this.label22.Text = "1000 kilobits/second = 1 Megabit/second";
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(207, 81);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(79, 13);
			this.label21.TabIndex = 46;
			this.label21.Text = "kilobits/second";
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(207, 51);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(79, 13);
			this.label20.TabIndex = 45;
			this.label20.Text = "kilobits/second";
			// 
			// networkTab
			// 
			this.networkTab.Controls.Add(this.groupBox8);
			this.networkTab.Controls.Add(this.portsGroupBox);
			this.networkTab.Controls.Add(this.upnpGroupBox);
			this.networkTab.Location = new System.Drawing.Point(4, 22);
			this.networkTab.Name = "networkTab";
			this.networkTab.Size = new System.Drawing.Size(394, 305);
			this.networkTab.TabIndex = 2;
			this.networkTab.Text = "Network Settings";
			this.networkTab.UseVisualStyleBackColor = true;
			// 
			// groupBox8
			// 
			this.groupBox8.Controls.Add(this.manualProxy);
			this.groupBox8.Controls.Add(this.noProxy);
			this.groupBox8.Controls.Add(this.autoProxy);
			this.groupBox8.Controls.Add(this.httpProxyPort);
			this.groupBox8.Controls.Add(this.label3);
			this.groupBox8.Controls.Add(this.httpProxyServer);
			this.groupBox8.Location = new System.Drawing.Point(10, 5);
			this.groupBox8.Margin = new System.Windows.Forms.Padding(10, 5, 10, 10);
			this.groupBox8.Name = "groupBox8";
			this.groupBox8.Padding = new System.Windows.Forms.Padding(0);
			this.groupBox8.Size = new System.Drawing.Size(374, 94);
			this.groupBox8.TabIndex = 55;
			this.groupBox8.TabStop = false;
			this.groupBox8.Text = "Proxy";
			// 
			// manualProxy
			// 
			this.manualProxy.AutoSize = true;
			this.manualProxy.Location = new System.Drawing.Point(11, 66);
			this.manualProxy.Name = "manualProxy";
			this.manualProxy.Size = new System.Drawing.Size(94, 17);
			this.manualProxy.TabIndex = 56;
			this.manualProxy.Text = "Use this proxy:";
			this.manualProxy.UseVisualStyleBackColor = true;
			this.manualProxy.CheckedChanged += new System.EventHandler(this.Proxy_CheckedChanged);
			// 
			// noProxy
			// 
			this.noProxy.AutoSize = true;
			this.noProxy.Location = new System.Drawing.Point(11, 41);
			this.noProxy.Name = "noProxy";
			this.noProxy.Size = new System.Drawing.Size(68, 17);
			this.noProxy.TabIndex = 55;
			this.noProxy.Text = "No Proxy";
			this.noProxy.UseVisualStyleBackColor = true;
			this.noProxy.CheckedChanged += new System.EventHandler(this.Proxy_CheckedChanged);
			// 
			// autoProxy
			// 
			this.autoProxy.AutoSize = true;
			this.autoProxy.Checked = true;
			this.autoProxy.Location = new System.Drawing.Point(11, 16);
			this.autoProxy.Name = "autoProxy";
			this.autoProxy.Size = new System.Drawing.Size(106, 17);
			this.autoProxy.TabIndex = 54;
			this.autoProxy.TabStop = true;
			this.autoProxy.Text = "Autodetect Proxy";
			this.autoProxy.UseVisualStyleBackColor = true;
			this.autoProxy.CheckedChanged += new System.EventHandler(this.Proxy_CheckedChanged);
			// 
			// httpProxyPort
			// 
			this.httpProxyPort.Location = new System.Drawing.Point(305, 65);
			this.httpProxyPort.Mask = "0####";
			this.httpProxyPort.Name = "httpProxyPort";
			this.httpProxyPort.PromptChar = ' ';
			this.httpProxyPort.Size = new System.Drawing.Size(40, 20);
			this.httpProxyPort.TabIndex = 52;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(270, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(29, 13);
			this.label3.TabIndex = 51;
			this.label3.Text = "Port:";
			// 
			// httpProxyServer
			// 
			this.httpProxyServer.Location = new System.Drawing.Point(120, 65);
			this.httpProxyServer.Name = "httpProxyServer";
			this.httpProxyServer.Size = new System.Drawing.Size(128, 20);
			this.httpProxyServer.TabIndex = 50;
			// 
			// portsGroupBox
			// 
			this.portsGroupBox.Controls.Add(this.udpServerPortTextBox);
			this.portsGroupBox.Controls.Add(this.udpClientPortTextBox);
			this.portsGroupBox.Controls.Add(this.tcpPortTextBox);
			this.portsGroupBox.Controls.Add(this.chooseUniqueUDP);
			this.portsGroupBox.Controls.Add(this.label15);
			this.portsGroupBox.Controls.Add(this.label16);
			this.portsGroupBox.Controls.Add(this.label17);
			this.portsGroupBox.Location = new System.Drawing.Point(10, 113);
			this.portsGroupBox.Margin = new System.Windows.Forms.Padding(10, 5, 10, 10);
			this.portsGroupBox.Name = "portsGroupBox";
			this.portsGroupBox.Padding = new System.Windows.Forms.Padding(0);
			this.portsGroupBox.Size = new System.Drawing.Size(374, 78);
			this.portsGroupBox.TabIndex = 54;
			this.portsGroupBox.TabStop = false;
			this.portsGroupBox.Text = "Ports";
			// 
			// udpServerPortTextBox
			// 
			this.udpServerPortTextBox.Location = new System.Drawing.Point(285, 46);
			this.udpServerPortTextBox.Mask = "0####";
			this.udpServerPortTextBox.Name = "udpServerPortTextBox";
			this.udpServerPortTextBox.PromptChar = ' ';
			this.udpServerPortTextBox.Size = new System.Drawing.Size(40, 20);
			this.udpServerPortTextBox.TabIndex = 49;
			// 
			// udpClientPortTextBox
			// 
			this.udpClientPortTextBox.Location = new System.Drawing.Point(183, 46);
			this.udpClientPortTextBox.Mask = "0####";
			this.udpClientPortTextBox.Name = "udpClientPortTextBox";
			this.udpClientPortTextBox.PromptChar = ' ';
			this.udpClientPortTextBox.Size = new System.Drawing.Size(40, 20);
			this.udpClientPortTextBox.TabIndex = 48;
			// 
			// tcpPortTextBox
			// 
			this.tcpPortTextBox.Location = new System.Drawing.Point(72, 19);
			this.tcpPortTextBox.Mask = "0####";
			this.tcpPortTextBox.Name = "tcpPortTextBox";
			this.tcpPortTextBox.PromptChar = ' ';
			this.tcpPortTextBox.Size = new System.Drawing.Size(40, 20);
			this.tcpPortTextBox.TabIndex = 47;
			// 
			// chooseUniqueUDP
			// 
			this.chooseUniqueUDP.Location = new System.Drawing.Point(11, 46);
			this.chooseUniqueUDP.Name = "chooseUniqueUDP";
			this.chooseUniqueUDP.Size = new System.Drawing.Size(124, 20);
			this.chooseUniqueUDP.TabIndex = 46;
			this.chooseUniqueUDP.Text = "Default UDP ports";
			this.chooseUniqueUDP.CheckedChanged += new System.EventHandler(this.chooseUniqueUDP_CheckedChanged);
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(238, 49);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(41, 13);
			this.label15.TabIndex = 45;
			this.label15.Text = "Server:";
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(141, 49);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(36, 13);
			this.label16.TabIndex = 43;
			this.label16.Text = "Client:";
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(8, 22);
			this.label17.Margin = new System.Windows.Forms.Padding(8);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(53, 13);
			this.label17.TabIndex = 41;
			this.label17.Text = "TCP Port:";
			// 
			// upnpGroupBox
			// 
			this.upnpGroupBox.Controls.Add(this.upnpDetailsLink);
			this.upnpGroupBox.Controls.Add(this.upnpStatusLabel);
			this.upnpGroupBox.Controls.Add(this.label6);
			this.upnpGroupBox.Controls.Add(this.upnpCheck);
			this.upnpGroupBox.Location = new System.Drawing.Point(10, 206);
			this.upnpGroupBox.Margin = new System.Windows.Forms.Padding(10, 5, 10, 10);
			this.upnpGroupBox.Name = "upnpGroupBox";
			this.upnpGroupBox.Padding = new System.Windows.Forms.Padding(0);
			this.upnpGroupBox.Size = new System.Drawing.Size(374, 50);
			this.upnpGroupBox.TabIndex = 53;
			this.upnpGroupBox.TabStop = false;
			this.upnpGroupBox.Text = "UPnP";
			// 
			// upnpDetailsLink
			// 
			this.upnpDetailsLink.AutoSize = true;
			this.upnpDetailsLink.Location = new System.Drawing.Point(272, 24);
			this.upnpDetailsLink.Name = "upnpDetailsLink";
			this.upnpDetailsLink.Size = new System.Drawing.Size(73, 13);
			this.upnpDetailsLink.TabIndex = 56;
			this.upnpDetailsLink.TabStop = true;
			this.upnpDetailsLink.Text = "More details...";
			this.upnpDetailsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.upnpDetailsLink_LinkClicked);
			// 
			// upnpStatusLabel
			// 
			this.upnpStatusLabel.AutoSize = true;
			this.upnpStatusLabel.ForeColor = System.Drawing.Color.Green;
			this.upnpStatusLabel.Location = new System.Drawing.Point(200, 24);
			this.upnpStatusLabel.Name = "upnpStatusLabel";
			this.upnpStatusLabel.Size = new System.Drawing.Size(37, 13);
			this.upnpStatusLabel.TabIndex = 55;
			this.upnpStatusLabel.Text = "Active";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(124, 24);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(71, 13);
			this.label6.TabIndex = 54;
			this.label6.Text = "UPnP Status:";
			// 
			// upnpCheck
			// 
			this.upnpCheck.AutoSize = true;
			this.upnpCheck.Location = new System.Drawing.Point(11, 23);
			this.upnpCheck.Name = "upnpCheck";
			this.upnpCheck.Size = new System.Drawing.Size(76, 17);
			this.upnpCheck.TabIndex = 53;
			this.upnpCheck.Text = "Use UPnP";
			this.upnpCheck.UseVisualStyleBackColor = true;
			this.upnpCheck.CheckedChanged += new System.EventHandler(this.upnpCheck_CheckedChanged);
			// 
			// advancedTab
			// 
			this.advancedTab.Controls.Add(this.useHardFlushes);
			this.advancedTab.Controls.Add(this.usbDriveBackup);
			this.advancedTab.Controls.Add(this.backOffLargeFiles);
			this.advancedTab.Controls.Add(this.useExplorerPlugin);
			this.advancedTab.Controls.Add(this.useSpecialPortsUPnP);
			this.advancedTab.Controls.Add(this.useSpecialPorts);
			this.advancedTab.Controls.Add(this.hiddenFilesCheck);
			this.advancedTab.Controls.Add(this.warnSize);
			this.advancedTab.Controls.Add(this.autoCleanHistory);
			this.advancedTab.Controls.Add(this.label13);
			this.advancedTab.Controls.Add(this.warnCheckBox);
			this.advancedTab.Controls.Add(this.cleanBackupsLen);
			this.advancedTab.Controls.Add(this.label12);
			this.advancedTab.Controls.Add(this.groupBox4);
			this.advancedTab.Location = new System.Drawing.Point(4, 22);
			this.advancedTab.Name = "advancedTab";
			this.advancedTab.Size = new System.Drawing.Size(394, 305);
			this.advancedTab.TabIndex = 6;
			this.advancedTab.Text = "Advanced Settings";
			this.advancedTab.UseVisualStyleBackColor = true;
			// 
			// useHardFlushes
			// 
			this.useHardFlushes.AutoSize = true;
			this.useHardFlushes.Location = new System.Drawing.Point(10, 283);
			this.useHardFlushes.Name = "useHardFlushes";
			this.useHardFlushes.Size = new System.Drawing.Size(105, 17);
			this.useHardFlushes.TabIndex = 63;
			this.useHardFlushes.Text = "Use hard flushes";
			this.useHardFlushes.UseVisualStyleBackColor = true;
			// 
			// usbDriveBackup
			// 
			this.usbDriveBackup.AutoSize = true;
			this.usbDriveBackup.Checked = true;
			this.usbDriveBackup.CheckState = System.Windows.Forms.CheckState.Checked;
			this.usbDriveBackup.Location = new System.Drawing.Point(10, 260);
			this.usbDriveBackup.Name = "usbDriveBackup";
			this.usbDriveBackup.Size = new System.Drawing.Size(211, 17);
			this.usbDriveBackup.TabIndex = 62;
			this.usbDriveBackup.Text = "Report when backing up to USB drives";
			this.usbDriveBackup.UseVisualStyleBackColor = true;
			// 
			// backOffLargeFiles
			// 
			this.backOffLargeFiles.AutoSize = true;
			this.backOffLargeFiles.Checked = true;
			this.backOffLargeFiles.CheckState = System.Windows.Forms.CheckState.Checked;
			this.backOffLargeFiles.Location = new System.Drawing.Point(10, 237);
			this.backOffLargeFiles.Name = "backOffLargeFiles";
			this.backOffLargeFiles.Size = new System.Drawing.Size(248, 17);
			this.backOffLargeFiles.TabIndex = 61;
			this.backOffLargeFiles.Text = "Pause backing up large regularly changing files";
			this.backOffLargeFiles.UseVisualStyleBackColor = true;
			// 
			// useExplorerPlugin
			// 
			this.useExplorerPlugin.AutoSize = true;
			this.useExplorerPlugin.Location = new System.Drawing.Point(10, 161);
			this.useExplorerPlugin.Name = "useExplorerPlugin";
			this.useExplorerPlugin.Size = new System.Drawing.Size(217, 17);
			this.useExplorerPlugin.TabIndex = 60;
			this.useExplorerPlugin.Text = "Show icon overlays in Windows Explorer";
			this.useExplorerPlugin.UseVisualStyleBackColor = true;
			// 
			// useSpecialPortsUPnP
			// 
			this.useSpecialPortsUPnP.AutoSize = true;
			this.useSpecialPortsUPnP.Location = new System.Drawing.Point(10, 211);
			this.useSpecialPortsUPnP.Name = "useSpecialPortsUPnP";
			this.useSpecialPortsUPnP.Size = new System.Drawing.Size(234, 17);
			this.useSpecialPortsUPnP.TabIndex = 59;
			this.useSpecialPortsUPnP.Text = "Create UPnP mappings for ports 80 and 443";
			this.useSpecialPortsUPnP.UseVisualStyleBackColor = true;
			// 
			// useSpecialPorts
			// 
			this.useSpecialPorts.AutoSize = true;
			this.useSpecialPorts.Location = new System.Drawing.Point(10, 186);
			this.useSpecialPorts.Name = "useSpecialPorts";
			this.useSpecialPorts.Size = new System.Drawing.Size(249, 17);
			this.useSpecialPorts.TabIndex = 58;
			this.useSpecialPorts.Text = "Use ports 80 and 443 for incoming connections";
			this.useSpecialPorts.UseVisualStyleBackColor = true;
			this.useSpecialPorts.CheckedChanged += new System.EventHandler(this.useSpecialPorts_CheckedChanged);
			// 
			// hiddenFilesCheck
			// 
			this.hiddenFilesCheck.AutoSize = true;
			this.hiddenFilesCheck.Location = new System.Drawing.Point(10, 136);
			this.hiddenFilesCheck.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.hiddenFilesCheck.Name = "hiddenFilesCheck";
			this.hiddenFilesCheck.Size = new System.Drawing.Size(119, 17);
			this.hiddenFilesCheck.TabIndex = 57;
			this.hiddenFilesCheck.Text = "Backup hidden files";
			this.hiddenFilesCheck.UseVisualStyleBackColor = true;
			// 
			// warnSize
			// 
			this.warnSize.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.warnSize.Location = new System.Drawing.Point(263, 110);
			this.warnSize.Margin = new System.Windows.Forms.Padding(1, 3, 3, 3);
			this.warnSize.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
			this.warnSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.warnSize.Name = "warnSize";
			this.warnSize.Size = new System.Drawing.Size(56, 20);
			this.warnSize.TabIndex = 11;
			this.warnSize.Value = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			// 
			// autoCleanHistory
			// 
			this.autoCleanHistory.AutoSize = true;
			this.autoCleanHistory.Location = new System.Drawing.Point(10, 86);
			this.autoCleanHistory.Name = "autoCleanHistory";
			this.autoCleanHistory.Size = new System.Drawing.Size(220, 17);
			this.autoCleanHistory.TabIndex = 56;
			this.autoCleanHistory.Text = "Automatically remove backups older than";
			this.autoCleanHistory.UseVisualStyleBackColor = true;
			this.autoCleanHistory.CheckedChanged += new System.EventHandler(this.autoCleanHistory_CheckedChanged);
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(325, 112);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(23, 13);
			this.label13.TabIndex = 10;
			this.label13.Text = "MB";
			// 
			// warnCheckBox
			// 
			this.warnCheckBox.AutoSize = true;
			this.warnCheckBox.Checked = true;
			this.warnCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.warnCheckBox.Location = new System.Drawing.Point(10, 111);
			this.warnCheckBox.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
			this.warnCheckBox.Name = "warnCheckBox";
			this.warnCheckBox.Size = new System.Drawing.Size(183, 17);
			this.warnCheckBox.TabIndex = 9;
			this.warnCheckBox.Text = "Always ask about files larger than";
			this.warnCheckBox.UseVisualStyleBackColor = true;
			// 
			// cleanBackupsLen
			// 
			this.cleanBackupsLen.Enabled = false;
			this.cleanBackupsLen.Location = new System.Drawing.Point(263, 84);
			this.cleanBackupsLen.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.cleanBackupsLen.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.cleanBackupsLen.Name = "cleanBackupsLen";
			this.cleanBackupsLen.Size = new System.Drawing.Size(56, 20);
			this.cleanBackupsLen.TabIndex = 55;
			this.cleanBackupsLen.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(325, 87);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(29, 13);
			this.label12.TabIndex = 54;
			this.label12.Text = "days";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.label11);
			this.groupBox4.Controls.Add(this.backupLocationTextBox);
			this.groupBox4.Controls.Add(this.browseBackupLocButton);
			this.groupBox4.Location = new System.Drawing.Point(10, 5);
			this.groupBox4.Margin = new System.Windows.Forms.Padding(5);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Padding = new System.Windows.Forms.Padding(8);
			this.groupBox4.Size = new System.Drawing.Size(374, 71);
			this.groupBox4.TabIndex = 55;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Backup Location";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(11, 17);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(177, 13);
			this.label11.TabIndex = 51;
			this.label11.Text = "(leave empty to use default location)";
			// 
			// backupLocationTextBox
			// 
			this.backupLocationTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
			this.backupLocationTextBox.Location = new System.Drawing.Point(11, 40);
			this.backupLocationTextBox.Name = "backupLocationTextBox";
			this.backupLocationTextBox.Size = new System.Drawing.Size(248, 20);
			this.backupLocationTextBox.TabIndex = 49;
			this.backupLocationTextBox.TextChanged += new System.EventHandler(this.needsRestartEvent);
			// 
			// browseBackupLocButton
			// 
			this.browseBackupLocButton.Location = new System.Drawing.Point(265, 39);
			this.browseBackupLocButton.Name = "browseBackupLocButton";
			this.browseBackupLocButton.Size = new System.Drawing.Size(56, 23);
			this.browseBackupLocButton.TabIndex = 50;
			this.browseBackupLocButton.Text = "Browse";
			this.browseBackupLocButton.Click += new System.EventHandler(this.browseBackupLocButton_Click);
			// 
			// maskedTextBox1
			// 
			this.maskedTextBox1.Location = new System.Drawing.Point(197, 21);
			this.maskedTextBox1.Mask = "########";
			this.maskedTextBox1.Name = "maskedTextBox1";
			this.maskedTextBox1.PromptChar = ' ';
			this.maskedTextBox1.Size = new System.Drawing.Size(47, 20);
			this.maskedTextBox1.TabIndex = 11;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(250, 26);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(23, 13);
			this.label4.TabIndex = 10;
			this.label4.Text = "MB";
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox1.Location = new System.Drawing.Point(11, 25);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(183, 17);
			this.checkBox1.TabIndex = 9;
			this.checkBox1.Text = "Always ask about files larger than";
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// toolStrip1
			// 
			this.toolStrip1.AutoSize = false;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.backupsBut,
            this.userBut,
            this.buddiesBut,
            this.networkBut,
            this.advancedBut});
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.Size = new System.Drawing.Size(422, 52);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 9;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// backupsBut
			// 
			this.backupsBut.AutoSize = false;
			this.backupsBut.Checked = true;
			this.backupsBut.CheckState = System.Windows.Forms.CheckState.Checked;
			this.backupsBut.Image = ((System.Drawing.Image)(resourceManager.GetObject("backupsBut.Image")));
			this.backupsBut.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.backupsBut.Name = "backupsBut";
			this.backupsBut.Size = new System.Drawing.Size(70, 49);
			this.backupsBut.Text = "Backups";
			this.backupsBut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.backupsBut.Click += new System.EventHandler(this.toolStripButton_Click);
			// 
			// userBut
			// 
			this.userBut.AutoSize = false;
			this.userBut.Image = ((System.Drawing.Image)(resourceManager.GetObject("userBut.Image")));
			this.userBut.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.userBut.Name = "userBut";
			this.userBut.Size = new System.Drawing.Size(70, 49);
			this.userBut.Text = "User";
			this.userBut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.userBut.Click += new System.EventHandler(this.toolStripButton_Click);
			// 
			// buddiesBut
			// 
			this.buddiesBut.AutoSize = false;
			this.buddiesBut.Image = ((System.Drawing.Image)(resourceManager.GetObject("buddiesBut.Image")));
			this.buddiesBut.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buddiesBut.Name = "buddiesBut";
			this.buddiesBut.Size = new System.Drawing.Size(70, 49);
			this.buddiesBut.Text = "Buddies";
			this.buddiesBut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.buddiesBut.Click += new System.EventHandler(this.toolStripButton_Click);
			// 
			// networkBut
			// 
			this.networkBut.AutoSize = false;
			this.networkBut.Image = ((System.Drawing.Image)(resourceManager.GetObject("networkBut.Image")));
			this.networkBut.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.networkBut.Name = "networkBut";
			this.networkBut.Size = new System.Drawing.Size(70, 49);
			this.networkBut.Text = "Network";
			this.networkBut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.networkBut.Click += new System.EventHandler(this.toolStripButton_Click);
			// 
			// advancedBut
			// 
			this.advancedBut.AutoSize = false;
			this.advancedBut.Image = ((System.Drawing.Image)(resourceManager.GetObject("advancedBut.Image")));
			this.advancedBut.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.advancedBut.Name = "advancedBut";
			this.advancedBut.Size = new System.Drawing.Size(70, 49);
			this.advancedBut.Text = "Advanced";
			this.advancedBut.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.advancedBut.Click += new System.EventHandler(this.toolStripButton_Click);
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.userSettingsTab, 0, 1);
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.Size = new System.Drawing.Size(422, 393);
			this.tableLayoutPanel1.TabIndex = 10;
			// 
			// OptionsDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(424, 434);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DalnoVan Options";
			this.Load += new System.EventHandler(this.OptionsDialog_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OptionsDialog_FormClosed);
			this.userSettingsTab.ResumeLayout(false);
			this.backupSettingsTab.ResumeLayout(false);
			this.tableLayoutPanel6.ResumeLayout(false);
			this.tableLayoutPanel6.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spacePic)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.copiesPic)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.failurePic)).EndInit();
			this.backupSpaceTab.ResumeLayout(false);
			this.tableLayoutPanel5.ResumeLayout(false);
			this.tableLayoutPanel5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.backupAllowance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
			this.backupGroups.ResumeLayout(false);
			this.backupGroups.PerformLayout();
			this.tableLayoutPanel7.ResumeLayout(false);
			this.tableLayoutPanel9.ResumeLayout(false);
			this.tableLayoutPanel9.PerformLayout();
			this.tableLayoutPanel8.ResumeLayout(false);
			this.localBackupsTab.ResumeLayout(false);
			this.localBackupsTab.PerformLayout();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ignoredItemsTab.ResumeLayout(false);
			this.ignoredItemsTab.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.userTab.ResumeLayout(false);
			this.userTab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.currentIcon)).EndInit();
			this.buddyPermissionsTab.ResumeLayout(false);
			this.tableLayoutPanel4.ResumeLayout(false);
			this.proxyHostSettings.ResumeLayout(false);
			this.proxyHostSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.proxyPeerMonthlyGBLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.proxyPeerKbpsLimit)).EndInit();
			this.limitsTab.ResumeLayout(false);
			this.limitsTab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.limitDownloads)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.limitUploads)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.limitsTimeOut)).EndInit();
			this.networkTab.ResumeLayout(false);
			this.groupBox8.ResumeLayout(false);
			this.groupBox8.PerformLayout();
			this.portsGroupBox.ResumeLayout(false);
			this.portsGroupBox.PerformLayout();
			this.upnpGroupBox.ResumeLayout(false);
			this.upnpGroupBox.PerformLayout();
			this.advancedTab.ResumeLayout(false);
			this.advancedTab.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.warnSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cleanBackupsLen)).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Wired to backupLocationTextBox.TextChanged, so both typing a path and the Browse button
		/// count as restart-requiring edits.
		/// </summary>
		private void needsRestartEvent(object sender, System.EventArgs e) {
			if (!ignoreRestartWarning) {
				needsRestartWarning = true;
			}
		}

		/// <summary>
		/// The input text goes to blockBuddy unchecked, even when empty. The input dialog is
		/// disposed whether or not the user pressed OK.
		/// </summary>
		private void blockedBuddyAddButton_Click(object sender, System.EventArgs e) {
			TextInputDialog tid = new TextInputDialog("Block backup buddy", "Please enter the ID of the buddy you want to prevent from backing up to you");
			if (tid.ShowDialog() == DialogResult.OK) {
				blockBuddy(tid.textBox.Text);
			}
			tid.Dispose();
		}

		/// <summary>
		/// The extension joins the visible list only when mainForm.ignoreExtension accepts it, so
		/// the list shows only entries the main form took.
		/// </summary>
		private void ignoreExtAddButton_Click(object sender, System.EventArgs e) {
			TextInputDialog tid = new TextInputDialog("Choose extension to ignore", "Please enter the file extension (eg \".jpg\") you want DalnoVan to ignore.");
			if (tid.ShowDialog(this) == System.Windows.Forms.DialogResult.OK) {
				string extension = tid.textBox.Text;
				if (mainForm.ignoreExtension(extension)) {
					ignoredExtListBox.Items.Add(extension);
				}
			}
			tid.Dispose();
		}

		/// <summary>
		/// The permitted and blocked lists are reloaded through updateBuddyPermissions only when
		/// permitBuddy reports success.
		/// </summary>
		private void permittedBuddyAddButton_Click(object sender, System.EventArgs e) {
			TextInputDialog tid = new TextInputDialog("Permit backup buddy", "Please enter the ID of the buddy you want to allow to backup to you");
			if (tid.ShowDialog() == DialogResult.OK) {
				if (WindowsInterfaceHelper.permitBuddy(tid.textBox.Text)) {
					updateBuddyPermissions();
				}
			}
			tid.Dispose();
		}

		/// <summary>
		/// SelectedItem is null when no row is selected, in which case nothing happens. The user
		/// must confirm before the asynchronous block starts.
		/// </summary>
		private void blockPermittedButton_Click(object sender, System.EventArgs e) {
			string id = (string)permittedBuddiesListBox.SelectedItem;
			if (id != null) {
				if (WindowsInterfaceHelper.ConfirmBlockBuddy(id)) {
					blockBuddy(id);
				}
			}
		}

		private void backupAllowance_ValueChanged(System.Object sender, System.EventArgs e) {
			int gb = (int)backupAllowance.Value;
			int mb = (int)MagicNumbers.toMB((uint)(gb * 1024L));
		}

		/// <summary>
		/// Keeps the size box usable only while large-file warnings are switched on.
		/// </summary>
		private void warnCheckBox_CheckedChanged(System.Object sender, System.EventArgs e) {
			if (warnCheckBox.Checked) {
				warnSize.Enabled = true;
			} else {
				warnSize.Enabled = false;
			}
		}

		/// <summary>
		/// Passes the top-level window as the folder picker's owner, or null when it isn't a Form
		/// subclass. A null result means the picker was cancelled and the text box is left as it
		/// was.
		/// </summary>
		private void browseBackupLocButton_Click(object sender, System.EventArgs e) {
			System.Windows.Forms.Form form = null;
			Control topLevel = this.TopLevelControl;
			if(topLevel.GetType().IsSubclassOf(typeof(System.Windows.Forms.Form))){
				form = topLevel as System.Windows.Forms.Form;
			} else {
				form = null;
			}
		    string folderLoc = DotNetUtils.ChooseFolder("Please choose a new location for backup files",form);
			if (folderLoc != null) {
				backupLocationTextBox.Text = folderLoc;
			}
		}

		/// <summary>
		/// The day count only matters while automatic history cleaning is on, so its box follows
		/// the checkbox.
		/// </summary>
		private void autoCleanHistory_CheckedChanged(System.Object sender, System.EventArgs e) {
			cleanBackupsLen.Enabled = autoCleanHistory.Checked;
		}

		/// <summary>
		/// Runs blockBuddyAsync under a BusyDialog with the id as its work argument and an empty
		/// caption.
		/// </summary>
		private void blockBuddy(string id) {
			BusyDialog.ShowBusyDialog(
				new DoWorkEventHandler(this.blockBuddyAsync),
				id,
				this,
				"");
		}

		/// <summary>
		/// Runs on the BusyDialog worker after upnpCheck_CheckedChanged has already stored the new
		/// state. It reads that state to decide whether to start or release the backup manager. Any
		/// exception is reported through ExceptionHandler.fatalError.
		/// </summary>
		private void changeUPnPStatusAsync(Object sender, DoWorkEventArgs e) {
			try{
				if (mainForm.uiState.upnpContext.getState()) {
					// setting state was changed from off to on
					mainForm.backgroundNet.StartBackupManager();
				} else {
					// setting state was changed from on to off
					mainForm.backgroundNet.ReleaseBackupManager();
				}
			}
			catch(Exception ex){
				ExceptionHandler.fatalError("Caught error in OptionsDialog::changeUPnPStatusAsync", ex);
			}
		}

		private void refreshUPnPStatus() {
			setUPnPLabel(upnpStatusLabel, upnpCheck);
		}

		/// <summary>
		/// Acts only when the checkbox differs from the stored UPnP state, so setting the box to
		/// match the state does nothing. The state is stored before the busy dialog runs because
		/// changeUPnPStatusAsync reads it. The status label is refreshed afterwards.
		/// </summary>
		private void upnpCheck_CheckedChanged(object sender, System.EventArgs e) {
			if (upnpCheck.Checked != mainForm.uiState.upnpContext.getState()) {
				mainForm.uiState.upnpContext.setState(upnpCheck.Checked);
				BusyDialog.ShowBusyDialog(
					new DoWorkEventHandler(this.changeUPnPStatusAsync),
					null,
					this,
					"Setting UPnP status");
				refreshUPnPStatus();
			}
		}

		/// <summary>
		/// Checked means default UDP ports, so the manual client and server boxes are disabled and
		/// validateTabs skips them. The change also counts as restart-requiring unless
		/// ignoreRestartWarning is set.
		/// </summary>
		private void chooseUniqueUDP_CheckedChanged(object sender, System.EventArgs e) {
			udpClientPortTextBox.Enabled = (!chooseUniqueUDP.Checked);
			udpServerPortTextBox.Enabled = (!chooseUniqueUDP.Checked);
			if (!ignoreRestartWarning) {
				needsRestartWarning = true;
			}
		}

		/// <summary>
		/// Parses the box text with the current culture. A value below MagicNumbers.minKbpsLimit,
		/// or text that isn't an integer, triggers a message and resets the box to that minimum.
		/// </summary>
		private void limitBox_Leave(object sender, System.EventArgs e) {
			NumericUpDown box = (NumericUpDown)sender;
			try {
				int val = int.Parse(box.Text, CultureInfo.CurrentCulture);
				if (val < (int)MagicNumbers.minKbpsLimit) {
					MessageBox.Show(this, "Must be at least 100 Kilobits/second");
					box.Value = MagicNumbers.minKbpsLimit;
				}
			}
			catch (System.FormatException) {
				MessageBox.Show(this, "Please enter a valid number");
				box.Value = MagicNumbers.minKbpsLimit;
			}
		}

		private void pictureBox2_Click(object sender, System.EventArgs e) {
			DotNetUtils.OpenHelpWebPage(HelpURLs.LocalCopy);
		}

		/// <summary>
		/// Disabling local copies greys out the exclusion list and Add; Remove is governed
		/// separately by the list's selection handler.
		/// </summary>
		private void keepLocalBackupCopy_CheckedChanged(object sender, System.EventArgs e) {
			keepNotLocalBackupsList.Enabled = keepLocalBackupCopy.Checked;
			addNotKeepLocal.Enabled = keepLocalBackupCopy.Checked;
		}

		private void addNotKeepLocal_Click(object sender, System.EventArgs e) {
			string folderName = DotNetUtils.ChooseFolder("Choose folder",this.FindForm());
			if (folderName != null) {
				keepNotLocalBackupsList.Items.Add(folderName);
			}
		}

		/// <summary>
		/// Selected items are copied out first because removing rows while enumerating
		/// SelectedItems would change the collection being walked. Items.Remove then drops the
		/// first equal entry for each copied item.
		/// </summary>
		private void removeNotKeepLocal_Click(object sender, System.EventArgs e) {
			IEnumerator selectedIter = keepNotLocalBackupsList.SelectedItems.GetEnumerator();
			List<string> toRemove = new List<string>();
			while (selectedIter.MoveNext()) {
				toRemove.Add((string)selectedIter.Current);
			}
			selectedIter = toRemove.GetEnumerator();
			while (selectedIter.MoveNext()) {
				keepNotLocalBackupsList.Items.Remove(selectedIter.Current);
			}
		}

		/// <summary>
		/// Remove is enabled only while at least one folder is selected; the list allows extended
		/// multi-selection.
		/// </summary>
		private void keepNotLocalBackupsList_SelectedIndexChanged(object sender, System.EventArgs e) {
			removeNotKeepLocal.Enabled = (keepNotLocalBackupsList.SelectedItems.Count > 0);
		}

		private void OptionsDialog_Load(object sender, System.EventArgs e) {
		}
		
		/// <summary>
		/// The chained assignment unchecks all five buttons before the clicked one is checked, so
		/// they act as a single choice. TabPages.Clear only detaches the pages, which stay alive in
		/// their fields and can be re-added. The Backups category shows Safety, Space, Ignored
		/// Items and Groups, in that order.
		/// </summary>
		private void toolStripButton_Click(System.Object sender, System.EventArgs e) {
			// make sure all others aren't checked
			backupsBut.Checked =
				userBut.Checked =
				buddiesBut.Checked =
				networkBut.Checked =
				advancedBut.Checked = false;
			((ToolStripButton)sender).Checked = true;

			// clear tabs
			userSettingsTab.TabPages.Clear();
			// add tabs for this page
			if (sender == backupsBut) {
				userSettingsTab.TabPages.Add(this.backupSettingsTab);
				userSettingsTab.TabPages.Add(this.backupSpaceTab);
				userSettingsTab.TabPages.Add(this.ignoredItemsTab);
				userSettingsTab.TabPages.Add(this.backupGroups);
			} else if (sender == userBut) {
				userSettingsTab.TabPages.Add(this.userTab);
			} else if (sender == buddiesBut) {
				userSettingsTab.TabPages.Add(buddyPermissionsTab);
				userSettingsTab.TabPages.Add(this.proxyHostSettings);
			} else if (sender == networkBut) {
				userSettingsTab.TabPages.Add(this.limitsTab);
				userSettingsTab.TabPages.Add(this.networkTab);
			} else if (sender == advancedBut) {
				userSettingsTab.TabPages.Add(this.localBackupsTab);
				userSettingsTab.TabPages.Add(this.advancedTab);
			}
		}

		/// <summary>
		/// Maps slider positions 0 to 3 onto one to four copies and their space and failure
		/// descriptions. The default branch can't be reached through the control because its range
		/// is 0 to 3.
		/// </summary>
		private void trackBar1_ValueChanged(object sender, EventArgs e) {
			switch (trackBar1.Value) {
				case 0:
					copiesInfo.Text = "1 copy of your files spread amongst your buddies";
					spaceInfo.Text = "Minimal backup space needed";
					spacePic.Image = BBIcons.tickPlus16;
					failureInfo.Text = "Failure of one buddy could result in lost files";
					failurePic.Image = BBIcons.warningImage;
					break;
				case 1:
					copiesInfo.Text = "2 copies of your files spread amongst your buddies";
					spaceInfo.Text = "Normal backup space needed";
					spacePic.Image = BBIcons.tick16;
					failureInfo.Text = "Safe to failure of one buddy";
					failurePic.Image = BBIcons.tick16;
					break;
				case 2:
					copiesInfo.Text = "3 copies of your files spread amongst your buddies";
					spaceInfo.Text = "Higher backup space needed";
					spacePic.Image = BBIcons.tick16;
					failureInfo.Text = "Safe to failure of two buddies";
					failurePic.Image = BBIcons.tick16;
					break;
				case 3:
					copiesInfo.Text = "4 copies of your files spread amongst your buddies";
					spaceInfo.Text = "Highest backup space needed";
					spacePic.Image = BBIcons.warningImage;
					failureInfo.Text = "Safe to failure of three buddies";
					failurePic.Image = BBIcons.tickPlus16;
					break;
				default:
					throw new Exception("Unexpected value from track bar");
			}
		}

		/// <summary>
		/// Slider position plus one; position 2, for example, means 3 copies.
		/// </summary>
		private int getBackupCopies() {
			return trackBar1.Value + 1;
		}

		/// <summary>
		/// Inverse of getBackupCopies, clamped to the slider range. Example: 3 copies gives
		/// position 2, 7 copies gives min(6, 3) = 3, and 0 copies gives max(0, -1) = 0.
		/// </summary>
		private void setBackupCopiesSlider(int backupCopies) {
			trackBar1.Value = Math.Max(0, Math.Min(backupCopies-1, trackBar1.Maximum));
		}

		private void radioButton1_CheckedChanged(object sender, EventArgs e) {

		}

		/// <summary>
		/// Index 0 limits only while the computer is in use, so the idle time-out is needed too.
		/// Index 1 limits always, so it needs only the speeds. Index 2 disables every limit. With
		/// no selection (-1), the enabled states are left unchanged.
		/// </summary>
		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e) {
			if(comboBox1.SelectedIndex == 0) {
				limitsTimeOut.Enabled = true;
				limitDownloads.Enabled = true;
				limitUploads.Enabled = true;
			} else if (comboBox1.SelectedIndex == 1) {
				limitsTimeOut.Enabled = false;
				limitDownloads.Enabled = true;
				limitUploads.Enabled = true;
			} else if (comboBox1.SelectedIndex == 2) {
				limitsTimeOut.Enabled = false;
				limitDownloads.Enabled = false;
				limitUploads.Enabled = false;
			}
		}

		/// <summary>
		/// The e-mail label is re-read after the dialog closes, however it closed.
		/// </summary>
		private void changeEmailBut_Click(object sender, EventArgs e) {
			ChangeDetails details = new ChangeDetails();
			details.ShowDialog(this);
			details.Dispose();
			emailLabel.Text = AppDataHelper.getEmail();
		}

		/// <summary>
		/// Disposed straight away; nothing on this form depends on its result.
		/// </summary>
		private void changePassBut_Click(object sender, EventArgs e) {
			ChangePasswordDialog details = new ChangePasswordDialog();
			details.ShowDialog(this);
			details.Dispose();
		}

		/// <summary>
		/// The UPnP mapping option is usable only while ports 80 and 443 are in use. Its checked
		/// state is kept when it is disabled.
		/// </summary>
		private void useSpecialPorts_CheckedChanged(object sender, EventArgs e) {
			useSpecialPortsUPnP.Enabled = useSpecialPorts.Checked;
		}

		/// <summary>
		/// Shared by the help-people combo box and both limit checkboxes. Index 0 disables every
		/// limit control; otherwise each numeric box follows its own checkbox.
		/// </summary>
		private void proxyHostItemsChanged(object sender, EventArgs e) {
			if (proxyPeerSetting.SelectedIndex == 0) {
				proxyPeerLimitCheck.Enabled = false;
				proxyPeerKbpsLimit.Enabled = false;
				proxyPeerMonthlyGBLimit.Enabled = false;
				proxyPeerMonthlyLimitCheck.Enabled = false;
			} else {
				proxyPeerLimitCheck.Enabled = true;
				proxyPeerMonthlyLimitCheck.Enabled = true;
				proxyPeerKbpsLimit.Enabled = proxyPeerLimitCheck.Checked;
				proxyPeerMonthlyGBLimit.Enabled = proxyPeerMonthlyLimitCheck.Checked;
			}
		}

		private void label14_Click(object sender, EventArgs e) {

		}

		/// <summary>
		/// Shared by all three proxy radio buttons, so it fires for both the one being cleared and
		/// the one being set. Either way, the host and port boxes end up enabled only for manual
		/// proxy.
		/// </summary>
		private void Proxy_CheckedChanged(object sender, EventArgs e) {
			httpProxyServer.Enabled = manualProxy.Checked;
			httpProxyPort.Enabled = manualProxy.Checked;
		}

		private void pictureBox6_Click_1(object sender, EventArgs e) {
			DotNetUtils.OpenHelpWebPage(HelpURLs.BackupSpace);
		}

		#region validation
		/// <summary>
		/// Cancelling the deselection keeps the user on the current tab. The proxy and port fields
		/// are checked on every tab change, so invalid values there block leaving any page.
		/// </summary>
		private void userSettingsTab_Deselecting(object sender, TabControlCancelEventArgs e) {
			if (!validateTabs()) {
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Checks every field instead of stopping at the first failure, showing one message for
		/// each bad field, and returns false if any failed. The "0####" masks allow up to five
		/// digits, so a value like 70000 parses but fails the 65535 bound, and an empty box fails
		/// TryParse.
		/// </summary>
		private bool validateTabs() {
			bool success = true;
			string formatPortString = "The value of {0} must be between 1 and 65535";
			if (manualProxy.Checked) {
				if (!int.TryParse(httpProxyPort.Text, out int port) || port < 1 || port > 65535) {
					string portWarning = string.Format(formatPortString, "Proxy Port");
					WindowsInterfaceHelper.instance().genericMessageBox(portWarning, false, false, true);
					success = false;
				}

				if (httpProxyServer.Text.Length == 0) {
					string serverWarning = "Proxy host is not valid";
					WindowsInterfaceHelper.instance().genericMessageBox(serverWarning, false, false, true);
					success = false;
				}
			}
			if (!int.TryParse(tcpPortTextBox.Text, out int tcpPort) || tcpPort < 1 || tcpPort > 65535) {
				string tcpPortWarning = string.Format(formatPortString, "TCP Port");
				WindowsInterfaceHelper.instance().genericMessageBox(tcpPortWarning, false, false, true);
				success = false;
			}
			if (!chooseUniqueUDP.Checked) {
				if (!int.TryParse(udpClientPortTextBox.Text, out int udpClientPort) || udpClientPort < 1 || udpClientPort > 65535) {
					string udpClientWarning = string.Format(formatPortString, "UDP Client Port");
					WindowsInterfaceHelper.instance().genericMessageBox(udpClientWarning, false, false, true);
					success = false;
				}
				if (!int.TryParse(udpServerPortTextBox.Text, out int udpServerPort) || udpServerPort < 1 || udpServerPort > 65535) {
					string udpServerWarning = string.Format(formatPortString, "UDP Server Port");
					WindowsInterfaceHelper.instance().genericMessageBox(udpServerWarning, false, false, true);
					success = false;
				}
			}

			return success;
		}
		#endregion

		#region CB domain object proxies

		/// <summary>
		/// The folder name is listed only when mainForm.ignorePartialDir accepts it.
		/// </summary>
		private void ignoreDirAddButton_Click(object sender, EventArgs e) {
			TextInputDialog dlg = new TextInputDialog("Choose directory to ignore", "Choose a folder name to ignore. E.g. \"Music\" will ignore backups from files in all folders called \"Music\".\n");
			if (dlg.ShowDialog(this) == DialogResult.OK) {
				string name = dlg.textBox.Text;
				if (mainForm.ignorePartialDir(name)) {
					ignoredDirListBox.Items.Add(name);
				}
			}
			dlg.Dispose();
		}
		#endregion
		/// <summary>
		/// Removes the currently selected group, if any.
		/// </summary>
		private void backupGroupsRemove_Click(object sender, EventArgs e) {
			// SelectedIndex equals ListBox.NoMatches (-1) when nothing is selected. The dictionary
			// check also skips rows with no mapped group. After removal the list is rebuilt with
			// NON_ID as the group to select.
			int listItem = backupGroupsItems.SelectedIndex;
			if (listItem != ListBox.NoMatches && backupGroupsItemsIndex.ContainsKey(listItem)) {
				BackupGroup.ID id = (BackupGroup.ID)backupGroupsItemsIndex[listItem];
				MainForm.instance().actor.RemoveWatcherGroup(id);
				// now refresh
				backupGroupsRefresh(BackupGroup.ID.NON_ID);
			}
		}

		/// <summary>
		/// SetItemChecked raises ItemCheck for each row, so backupGroupsWhich_ItemCheck runs once
		/// per item.
		/// </summary>
		private void backupGroupsSelectAll_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			for (int i = 0; i < backupGroupsWhich.Items.Count; i++) {
				backupGroupsWhich.SetItemChecked(i, true);
			}
		}

		/// <summary>
		/// Same per-row ItemCheck behaviour as Select All, with every row unchecked.
		/// </summary>
		private void backupGroupsSelectNone_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			for (int i = 0; i < backupGroupsWhich.Items.Count; i++) {
				backupGroupsWhich.SetItemChecked(i, false);
			}
		}

		/// <summary>
		/// Runs whatever the dialog result, so watched folders are cleared after both OK and
		/// Cancel.
		/// </summary>
		private void OptionsDialog_FormClosed(object sender, FormClosedEventArgs e) {
			MainForm.instance().actor.ClearWatchedFolders();
		}

		/// <summary>
		/// With disposing set, the tool tip is released first, and the base class is still disposed
		/// even if that throws.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				try {
					releaseResources();
				} finally {
					base.Dispose(true);
				}
			} else {
				base.Dispose(false);
			}
		}
	}
}
