/*
 * The other half of the options dialog: the constructor, which loads the settings and shows the
 * pages and tabs that the Show filter allows; OK, which saves the settings and puts them in force;
 * and the handlers of the backup groups, ignored items, buddy permissions and UPnP.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using bbfrontend;
using SafetyNet;

namespace FrontEnd_DotNet
{
	public partial class OptionsDialog
	{
		/// <summary>
		/// Builds the dialog in a fixed order: the controls exist after InitializeComponent, the
		/// saved settings are loaded into them, the pages are then filtered, and last the group
		/// list is filled with no group selected. backupGroupsWhichLabelOriginal keeps the label's
		/// designer text, which is later used as a format string, before anything rewrites it.
		/// </summary>
		public OptionsDialog(MainForm mainForm, Show show) {
			DotNetUtils.setupForm(this);
			InitializeComponent();
			this.mainForm = mainForm;
			this.showSettings = show;
			this.toolTip = new System.Windows.Forms.ToolTip();
			this.backupGroupsItemsIndex = new Dictionary<int, int>();
			this.backupGroupsWhichIndex = new Dictionary<int, string>();
			this.backupGroupsWhichLabelOriginal = backupGroupsWhichLabel.Text;
			// The chooser starts on the icon saved in "userIcon"; its choice is written back only
			// by OK.
			this.icons = new BuddyIconChooserListView(BuddyIconList.Instance, (BuddyIconList.BuddyIconId)Settings.GetInt("userIcon"), currentIcon);
			this.icons.Dock = DockStyle.Fill;
			this.iconsPanel.Controls.Add(this.icons);
			this.warnCheckBox.CheckedChanged += new System.EventHandler(this.warnCheckBox_CheckedChanged);
			this.limitUploads.Leave += new System.EventHandler(this.limitBox_Leave);
			this.limitDownloads.Leave += new System.EventHandler(this.limitBox_Leave);
			// Mono draws no text in a right-aligned NumericUpDown
			this.backupAllowance.TextAlign = HorizontalAlignment.Left;

			// The flag is true only while loadSettings fills the controls, so code that reads it
			// while their handlers fire can tell loaded values from the user's edits; it is false
			// again before the dialog can be used.
			ignoreRestartWarning = true;
			loadSettings();
			ignoreRestartWarning = false;

			// each page shows only the tabs the filter allows; pages left without a tab go
			ToolStripButton firstPage = null;
			// Each page button is clicked in code so that its tabs go into userSettingsTab, the
			// filter then drops the tabs shouldShow rejects, and a button left with no tab is
			// hidden. Wiring removeHiddenTabs to Click keeps the same filtering when the user
			// changes pages later.
			foreach (ToolStripButton page in new ToolStripButton[] { backupsBut, userBut, buddiesBut, networkBut, advancedBut }) {
				page.Click += new System.EventHandler(this.removeHiddenTabs);
				toolStripButton_Click(page, EventArgs.Empty);
				removeHiddenTabs(page, EventArgs.Empty);
				page.Available = userSettingsTab.TabPages.Count > 0;
				if (firstPage == null && page.Available) {
					firstPage = page;
				}
			}
			// The loop leaves the last page on screen, so the first page that kept a tab is opened
			// and filtered again.
			toolStripButton_Click(firstPage, EventArgs.Empty);
			removeHiddenTabs(firstPage, EventArgs.Empty);
			backupGroupsRefresh(BackupGroup.ID.NON_ID);
		}

		/// <summary>
		/// Copies each saved setting into its control, and button1_Click writes the same keys back,
		/// so a key added here needs its match there. The handlers called directly after some
		/// values bring the controls that depend on them into line, since setting a control to the
		/// value it already holds raises no change event.
		/// </summary>
		private void loadSettings() {
			setBackupCopiesSlider(Settings.GetInt("backupCopies"));
			trackBar1_ValueChanged(trackBar1, EventArgs.Empty);
			backupAllowance.Value = Settings.GetInt("backupAllowanceGB");
			// The ignored extensions and folders come from the engine, not Settings, and removing
			// one here goes straight to the engine.
			ignoredExtListBox.Items.AddRange(Engine.Instance.IgnoredExtensions.ToArray());
			ignoredDirListBox.Items.AddRange(Engine.Instance.IgnoredFolders.ToArray());

			usernameLabel.Text = Engine.Instance.UserName;
			emailLabel.Text = AppDataHelper.getEmail();

			updateBuddyPermissions();
			proxyPeerSetting.SelectedIndex = Settings.GetInt("proxyPeer");
			proxyPeerLimitCheck.Checked = Settings.GetBool("proxyPeerKbpsLimitOn");
			proxyPeerKbpsLimit.Value = Settings.GetInt("proxyPeerKbps");
			proxyPeerMonthlyLimitCheck.Checked = Settings.GetBool("proxyPeerMonthlyOn");
			proxyPeerMonthlyGBLimit.Value = Settings.GetInt("proxyPeerMonthlyGB");
			proxyHostItemsChanged(proxyPeerSetting, EventArgs.Empty);

			comboBox1.SelectedIndex = Settings.GetInt("limitMode");
			limitUploads.Value = Settings.GetInt("limitUploadKbps");
			limitDownloads.Value = Settings.GetInt("limitDownloadKbps");
			limitsTimeOut.Value = Settings.GetInt("limitTimeoutMinutes");
			// "proxyMode" is an index into proxyButtons, so it must be 0, 1 or 2; OK stores it
			// back with Array.FindIndex over the same array.
			proxyButtons()[Settings.GetInt("proxyMode")].Checked = true;
			httpProxyServer.Text = Settings.GetString("proxyHost");
			httpProxyPort.Text = Settings.GetString("proxyPort");
			Proxy_CheckedChanged(manualProxy, EventArgs.Empty);
			tcpPortTextBox.Text = Settings.GetString("tcpPort");
			chooseUniqueUDP.Checked = Settings.GetBool("udpDefault");
			udpClientPortTextBox.Text = Settings.GetString("udpClientPort");
			udpServerPortTextBox.Text = Settings.GetString("udpServerPort");
			setUPnPLabel(upnpStatusLabel, upnpCheck);

			keepLocalBackupCopy.Checked = Settings.GetBool("keepLocalCopy");
			keepNotLocalBackupsList.Items.AddRange(Settings.GetList("localCopyExcluded").ToArray());
			backupLocationTextBox.Text = Settings.GetString("backupLocationFolder");
			autoCleanHistory.Checked = Settings.GetBool("autoCleanHistory");
			cleanBackupsLen.Value = Settings.GetInt("autoCleanDays");
			warnCheckBox.Checked = Settings.GetBool("warnLargeFiles");
			warnSize.Value = Settings.GetInt("warnLargeFilesMB");
			warnCheckBox_CheckedChanged(warnCheckBox, EventArgs.Empty);
			hiddenFilesCheck.Checked = Settings.GetBool("hiddenFiles");
			useExplorerPlugin.Checked = Settings.GetBool("explorerIntegration");
			useSpecialPorts.Checked = Settings.GetBool("specialPorts");
			useSpecialPortsUPnP.Checked = Settings.GetBool("specialPortsUPnP");
			useSpecialPorts_CheckedChanged(useSpecialPorts, EventArgs.Empty);
			usbDriveBackup.Checked = Settings.GetBool("usbDriveBackup");
			useHardFlushes.Checked = Settings.GetBool("hardFlushes");
		}

		/// <summary>
		/// The proxy choices in the order of the "proxyMode" setting.
		/// </summary>
		private RadioButton[] proxyButtons() {
			return new RadioButton[] { noProxy, autoProxy, manualProxy };
		}

		/// <summary>
		/// Each tab tested here is judged by the params overload on its own Show values, for
		/// example limitsTab on BANDWIDTH_LIMITS and ALL_NETWORK. Any other tab appears only when
		/// the filter is Show.ALL.
		/// </summary>
		private bool shouldShow(TabPage tab) {
			if (tab == backupSettingsTab) {
				return shouldShow(Show.BACKUP_SAFETY);
			} else if (tab == backupSpaceTab) {
				return shouldShow(Show.BACKUP_SPACE);
			} else if (tab == backupGroups) {
				return shouldShow(Show.BACKUP_GROUPS);
			} else if (tab == limitsTab) {
				return shouldShow(Show.BANDWIDTH_LIMITS, Show.ALL_NETWORK);
			} else if (tab == networkTab) {
				return shouldShow(Show.PROXY, Show.PORTS, Show.ALL_NETWORK);
			}
			return showSettings == Show.ALL;
		}

		/// <summary>
		/// Runs after toolStripButton_Click. The tabs are put in again rather than removed, since
		/// removing the selected tab can leave the one then selected unpainted.
		/// </summary>
		private void removeHiddenTabs(object sender, EventArgs e) {
			// The kept tabs are gathered first and put back in their old order after the
			// collection is cleared.
			List<TabPage> shown = new List<TabPage>();
			foreach (TabPage tab in userSettingsTab.TabPages) {
				if (shouldShow(tab)) {
					shown.Add(tab);
				}
			}
			userSettingsTab.TabPages.Clear();
			userSettingsTab.TabPages.AddRange(shown.ToArray());
		}

		/// <summary>
		/// Nothing is saved and the dialog stays open when validateTabs fails. Otherwise every
		/// control is written to its setting, the engine saves, updates the user and rescans, a
		/// restart notice is shown if needsRestartWarning is set, and the dialog closes with OK.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e) {
			if (!validateTabs()) {
				return;
			}
			Settings.SetInt("backupCopies", getBackupCopies());
			Settings.SetInt("backupAllowanceGB", (int)backupAllowance.Value);
			Settings.SetInt("userIcon", (int)icons.getSelectedIcon());

			Settings.SetInt("proxyPeer", proxyPeerSetting.SelectedIndex);
			Settings.SetBool("proxyPeerKbpsLimitOn", proxyPeerLimitCheck.Checked);
			Settings.SetInt("proxyPeerKbps", (int)proxyPeerKbpsLimit.Value);
			Settings.SetBool("proxyPeerMonthlyOn", proxyPeerMonthlyLimitCheck.Checked);
			Settings.SetInt("proxyPeerMonthlyGB", (int)proxyPeerMonthlyGBLimit.Value);

			Settings.SetInt("limitMode", comboBox1.SelectedIndex);
			Settings.SetInt("limitUploadKbps", (int)limitUploads.Value);
			Settings.SetInt("limitDownloadKbps", (int)limitDownloads.Value);
			Settings.SetInt("limitTimeoutMinutes", (int)limitsTimeOut.Value);
			// FindIndex gives the position of the checked radio button in proxyButtons, the order
			// loadSettings reads.
			Settings.SetInt("proxyMode", Array.FindIndex(proxyButtons(), b => b.Checked));
			Settings.SetString("proxyHost", httpProxyServer.Text);
			savePort("proxyPort", httpProxyPort);
			savePort("tcpPort", tcpPortTextBox);
			Settings.SetBool("udpDefault", chooseUniqueUDP.Checked);
			savePort("udpClientPort", udpClientPortTextBox);
			savePort("udpServerPort", udpServerPortTextBox);

			Settings.SetBool("keepLocalCopy", keepLocalBackupCopy.Checked);
			Settings.SetList("localCopyExcluded", keepNotLocalBackupsList.Items.Cast<string>());
			Settings.SetString("backupLocationFolder", backupLocationTextBox.Text);
			Settings.SetBool("autoCleanHistory", autoCleanHistory.Checked);
			Settings.SetInt("autoCleanDays", (int)cleanBackupsLen.Value);
			Settings.SetBool("warnLargeFiles", warnCheckBox.Checked);
			Settings.SetInt("warnLargeFilesMB", (int)warnSize.Value);
			Settings.SetBool("hiddenFiles", hiddenFilesCheck.Checked);
			Settings.SetBool("explorerIntegration", useExplorerPlugin.Checked);
			Settings.SetBool("specialPorts", useSpecialPorts.Checked);
			Settings.SetBool("specialPortsUPnP", useSpecialPortsUPnP.Checked);
			Settings.SetBool("usbDriveBackup", usbDriveBackup.Checked);
			Settings.SetBool("hardFlushes", useHardFlushes.Checked);

			// The engine calls run only once every value above has been stored.
			Engine.Instance.Save();
			Engine.Instance.updateUser();
			Engine.Instance.Rescan();
			if (needsRestartWarning) {
				WindowsInterfaceHelper.instance().genericMessageBox("Some of your changes will only take effect after DalnoVan is restarted.", false, false, true);
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// A port box that holds no number leaves its setting as it was.
		/// </summary>
		private static void savePort(string setting, MaskedTextBox box) {
			// For example "8080" is stored as 8080, while text that int.TryParse rejects skips
			// SetInt.
			int port;
			if (int.TryParse(box.Text, out port)) {
				Settings.SetInt(setting, port);
			}
		}

		#region Backup groups

		/// <summary>
		/// Rebuilds the group list from the engine. The list holds names only, so
		/// backupGroupsItemsIndex maps each row to its group id. The row whose id equals selectId
		/// is selected, or none when no group matches, as with NON_ID; the handler is then called
		/// directly so the sets list follows even when the selected index did not change.
		/// </summary>
		private void backupGroupsRefresh(BackupGroup.ID selectId) {
			backupGroupsItems.Items.Clear();
			backupGroupsItemsIndex.Clear();
			int selectIndex = ListBox.NoMatches;
			foreach (GroupData group in Engine.Instance.Groups) {
				int index = backupGroupsItems.Items.Add(group.Name);
				backupGroupsItemsIndex[index] = group.Id;
				if (group.Id == (int)selectId) {
					selectIndex = index;
				}
			}
			backupGroupsItems.SelectedIndex = selectIndex;
			backupGroupsItems_SelectedIndexChanged(backupGroupsItems, EventArgs.Empty);
		}

		/// <summary>
		/// Lists every backup set, checked when it belongs to the selected group.
		/// </summary>
		private void backupGroupsItems_SelectedIndexChanged(object sender, EventArgs e) {
			backupGroupsWhich.Items.Clear();
			backupGroupsWhichIndex.Clear();
			// No row selected, or a row missing from the map, leaves the sets list empty and
			// lastSelectedBackupGroup at NON_ID.
			int listItem = backupGroupsItems.SelectedIndex;
			if (listItem == ListBox.NoMatches || !backupGroupsItemsIndex.ContainsKey(listItem)) {
				lastSelectedBackupGroup = (int)BackupGroup.ID.NON_ID;
				// The original label text is a format string whose placeholder takes the group
				// name, or nothing here.
				backupGroupsWhichLabel.Text = string.Format(backupGroupsWhichLabelOriginal, "");
				return;
			}
			// This is the group that backupGroupsWhich_ItemCheck assigns checked sets to.
			lastSelectedBackupGroup = backupGroupsItemsIndex[listItem];
			backupGroupsWhichLabel.Text = string.Format(backupGroupsWhichLabelOriginal, backupGroupsItems.Items[listItem]);
			foreach (BackupSetData set in Engine.Instance.BackupSets) {
				// the index is known only after the item is in, so checking it here changes nothing
				int index = backupGroupsWhich.Items.Add(set.Path, set.Group == lastSelectedBackupGroup);
				backupGroupsWhichIndex[index] = set.Path;
			}
		}

		/// <summary>
		/// A tick takes effect at once through Engine.SetGroup, not at OK: a checked set joins the
		/// selected group and an unchecked one gets NON_ID. Rows missing from
		/// backupGroupsWhichIndex are skipped.
		/// </summary>
		private void backupGroupsWhich_ItemCheck(object sender, ItemCheckEventArgs e) {
			if (backupGroupsWhichIndex.ContainsKey(e.Index)) {
				BackupGroup.ID id = e.NewValue == CheckState.Checked ? (BackupGroup.ID)lastSelectedBackupGroup : BackupGroup.ID.NON_ID;
				Engine.Instance.SetGroup(backupGroupsWhichIndex[e.Index], id);
			}
		}

		/// <summary>
		/// AddGroup returns the new group's id, which the refresh then selects; on Cancel nothing
		/// changes. The dialog is disposed here because ShowDialog leaves that to the caller.
		/// </summary>
		private void backupGroupsAdd_Click(object sender, EventArgs e) {
			TextInputDialog dlg = new TextInputDialog("Add backup group", "Please enter the name of the new backup group");
			if (dlg.ShowDialog(this) == DialogResult.OK) {
				backupGroupsRefresh(Engine.Instance.AddGroup(dlg.textBox.Text));
			}
			dlg.Dispose();
		}

		#endregion

		#region Ignored items and buddy permissions

		/// <summary>
		/// Stops ignoring through the engine at once, not at OK, and drops the row; with no
		/// selection SelectedItem is null and nothing happens.
		/// </summary>
		private void ignoreExtRemoveButton_Click(object sender, EventArgs e) {
			string extension = (string)ignoredExtListBox.SelectedItem;
			if (extension != null) {
				Engine.Instance.StopIgnoring(extension);
				ignoredExtListBox.Items.Remove(extension);
			}
		}

		/// <summary>
		/// Folders go through the same StopIgnoring call as extensions.
		/// </summary>
		private void ignoreDirRemoveButton_Click(object sender, EventArgs e) {
			string name = (string)ignoredDirListBox.SelectedItem;
			if (name != null) {
				Engine.Instance.StopIgnoring(name);
				ignoredDirListBox.Items.Remove(name);
			}
		}

		/// <summary>
		/// The lists are rebuilt only when permitBuddy reports success.
		/// </summary>
		private void permitBlockedButton_Click(object sender, EventArgs e) {
			string id = (string)blockedBuddiesListBox.SelectedItem;
			if (id != null) {
				if (WindowsInterfaceHelper.permitBuddy(id)) {
					updateBuddyPermissions();
				}
			}
		}

		/// <summary>
		/// Both lists are cleared and refilled from the engine, so they always show its current
		/// state.
		/// </summary>
		private void updateBuddyPermissions() {
			permittedBuddiesListBox.Items.Clear();
			permittedBuddiesListBox.Items.AddRange(Engine.Instance.Permitted.ToArray());
			blockedBuddiesListBox.Items.Clear();
			blockedBuddiesListBox.Items.AddRange(Engine.Instance.Blocked.ToArray());
		}

		/// <summary>
		/// Runs on the busy dialog's worker: blocks the buddy (e.Argument), which removes its
		/// backups kept here.
		/// </summary>
		private unsafe void blockBuddyAsync(object sender, DoWorkEventArgs e) {
			// A failed block shows a message; the lists are refreshed either way.
			if (!Engine.Instance.Block((string)e.Argument)) {
				Module1.ShowBuddyCannotBeBlocked(Module1.windowsInterface);
			}
			// Invoke runs the refresh on the thread that owns the dialog, since this method runs
			// on a worker thread and the list boxes may only be changed from their own thread.
			this.Invoke(new DelClass.NoArgsDelegate(updateBuddyPermissions));
		}

		#endregion

		#region UPnP

		/// <summary>
		/// Ticks the box to the current UPnP state and shows one of three states: Disabled in gray
		/// when UPnP is off, Active in green when it is on and backgroundNet is running, and
		/// Inactive in red when it is on but not running.
		/// </summary>
		private void setUPnPLabel(Label label, CheckBox check) {
			bool useUPnP = mainForm.uiState.upnpContext.getState();
			check.Checked = useUPnP;
			if (!useUPnP) {
				label.Text = "Disabled";
				label.ForeColor = Color.Gray;
			} else if (mainForm.backgroundNet.Running) {
				label.Text = "Active";
				label.ForeColor = Color.Green;
			} else {
				label.Text = "Inactive";
				label.ForeColor = Color.Red;
			}
		}

		private void upnpDetailsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			string details = "UPnP status: " + upnpStatusLabel.Text;
			// Ports are listed only in the Active case, and they come from the stored settings, so
			// edits not yet saved with OK do not show.
			if (mainForm.uiState.upnpContext.getState() && mainForm.backgroundNet.Running) {
				details += "\n\nPorts mapped on your router:\nTCP: " + Settings.GetInt("tcpPort")
					+ "\nUDP: " + Settings.GetInt("udpClientPort") + " (client), " + Settings.GetInt("udpServerPort") + " (server)";
				// Ports 80 and 443 are added only when both specialPorts and specialPortsUPnP are
				// set.
				if (Settings.GetBool("specialPorts") && Settings.GetBool("specialPortsUPnP")) {
					details += "\nTCP: 80, 443";
				}
			}
			WindowsInterfaceHelper.instance().genericMessageBox(details, false, false, true);
		}

		#endregion
	}
}
