/*
 * The main window "DalnoVan" with its tray icon. It is the program's main form: the start creates
 * it with the command line; it starts the engine, sets up the account on a first run, and joins the
 * pages, menus and dialogs together. Closing the window hides it to the tray; Exit ends the program.
 */
namespace FrontEnd_DotNet
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	using SafetyNet;

	public unsafe partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Paths of changed files reported by the engine, also the lock for itself.
		/// </summary>
		public static Dictionary<string, string> fileChanges = new Dictionary<string, string>();

		/// <summary>
		/// Set first thing in the constructor. instance() returns it, so it holds the last MainForm
		/// built, and null before any is built.
		/// </summary>
		private static MainForm staticInstance;

		/// <summary>
		/// The engine, its network side and the state the windows share.
		/// </summary>
		public Engine actor;
		public BackgroundNet backgroundNet;
		public UIState uiState;
		public JabberChat jabberChat;

		private HomePanel homePanel;
		private BackupsView backupsView;
		private BuddyView buddyView;
		/// <summary>
		/// Taken from the command-line flags -hide, -guest, -noupdatecheck and -uninstall.
		/// </summary>
		private bool hiddenMode;
		private bool guestMode;
		private bool noUpdateCheck;
		private bool uninstallAtStart;
		/// <summary>
		/// Set just before Application.Exit, so OnFormClosing lets that close through instead of
		/// hiding the window.
		/// </summary>
		private bool exiting;
		/// <summary>
		/// Volatile because the engine's Changed handler sets it, and refreshTimer_Tick reads and
		/// clears it on the window's thread.
		/// </summary>
		private volatile bool refreshWanted;

		/// <summary>
		/// The order matters. The native windows interface exists before Engine.Load, so Module1's
		/// messages can reach the user from then on. The account is set up before createPages and
		/// startChat, which use actor.UserName. The pages exist before startChat, which hands the
		/// chat to buddyView.
		/// </summary>
		public MainForm(ICollection<string> commandLine)
		{
			staticInstance = this;
			foreach (string argument in commandLine)
			{
				// For example, "-updateHost=example.org" sets Updater.urlOverride to
				// "example.org".
				if (argument.StartsWith("-updateHost=", StringComparison.Ordinal))
					Updater.urlOverride = argument.Substring("-updateHost=".Length);
			}
			this.hiddenMode = commandLine.Contains("-hide");
			this.guestMode = commandLine.Contains("-guest");
			this.noUpdateCheck = commandLine.Contains("-noupdatecheck");
			this.uninstallAtStart = commandLine.Contains("-uninstall");
			DotNetUtils.setupForm(this);
			InitializeComponent();
			// The helper is initialised before createWindowsInterface, which points the native
			// slot at WindowsInterfaceHelper.instance().
			WindowsInterfaceHelper.init(this, notifyIcon, guestMode, hiddenMode);
			createWindowsInterface();
			actor = Engine.Load(guestMode);
			if (actor.RunningElsewhere)
			{
				// A client that doesn't answer second starts still runs on this data folder
				Module1.ReportAlreadyRunningInstance(Module1.windowsInterface);
				// Ends the process at once; the window is never shown.
				Environment.Exit(0);
			}
			if (actor.Repaired)
			{
				Module1.ShowDatabaseRepairMessage(Module1.windowsInterface);
				Module1.ShowLostBackupDataMessage(Module1.windowsInterface);
				Module1.ShowLostCredentialsMessage(Module1.windowsInterface);
			}
			uiState = new UIState();
			backgroundNet = new BackgroundNet();
			if (uiState.upnpContext.getState())
				backgroundNet.StartBackupManager();
			// Only a missing user name runs the wizard. If the wizard fails, the program exits
			// before any page, chat or engine start.
			if (actor.UserName == null && !setUpAccount())
				Environment.Exit(0);
			createPages();
			startChat();
			// The handler only raises a flag. The UI work happens later in refreshTimer_Tick, on
			// the window's thread.
			actor.Changed += delegate { refreshWanted = true; };
			actor.Start();
			// Raised once by hand, so the first refresh tick fills the pages and the tray even if
			// the engine raises no change.
			refreshWanted = true;
			// Not before: the setup wizard's messages would run it before the window has a handle
			startTimer.Start();
		}

		public static MainForm instance()
		{
			return staticInstance;
		}

		/// <summary>
		/// The engine's native user interface object, which reaches the helper through the GCHandle
		/// at +328; Module1 tells the user everything through it.
		/// </summary>
		private static void createWindowsInterface()
		{
			// The slot is given its target before the pointer is published in
			// Module1.windowsInterface. Both Module1 fields end up holding the same native
			// pointer.
			WindowsInterface* windowsInterface = (WindowsInterface*)NativeHeap.Allocate(332);
			GcHandleSlot* slot = (GcHandleSlot*)((byte*)windowsInterface + 328);
			Module1.AllocateGcHandleSlot(slot);
			Module1.SetGcHandleSlotTarget(slot, WindowsInterfaceHelper.instance());
			Module1.windowsInterface = windowsInterface;
			Module1.windowsInterfaceAlias = windowsInterface;
		}

		/// <summary>
		/// A first run without an account: the setup wizard, until it succeeds or the user gives up.
		/// </summary>
		private bool setUpAccount()
		{
			if (Module1.RunUserSetupWizard(Module1.windowsInterface, actor.user))
				return true;
			// Tells the user why the program stops. The false return makes the constructor exit.
			WindowsInterfaceHelper.instance().showNamedMessageBox("UserRefuseSetupNewAccount");
			return false;
		}

		private void createPages()
		{
			this.homePanel = new HomePanel();
			this.homePanel.Dock = DockStyle.Fill;
			this.homePanel.ChooseBackups += new HomePanel.NoArgsDel(this.chooseBackups);
			// buddyView is only assigned further down. The delegate reads the field when the event
			// fires, not now.
			this.homePanel.AddBuddies += delegate { buddyView.addNewBackupLocation(); };
			this.homePanel.BrowseBackups += delegate { pages.SelectedTab = backupsPage; };
			this.homePanel.IncreaseBackupSpace += delegate { showOptions(OptionsDialog.Show.BACKUP_SPACE); };
			this.homePanel.ChangeBandwidthThrottle += delegate { showOptions(OptionsDialog.Show.BANDWIDTH_LIMITS); };
			this.homePanel.ResumeBackups += delegate { actor.Resume(); };
			this.homePage.Controls.Add(this.homePanel);
			// Brought to the front so its Fill docking takes the space left by the strip docked at
			// the bottom.
			this.homePanel.BringToFront();
			this.backupsView = new BackupsView(this, guestMode);
			this.backupsView.Dock = DockStyle.Fill;
			// The page has its size in the window before the view docks in it: in the page's first, tiny
			// size the view puts its status panel left of the page, and Mono doesn't move it back while hidden
			this.backupsPage.Size = this.pages.DisplayRectangle.Size;
			this.backupsPage.Controls.Add(this.backupsView);
			this.backupsView.refresh();
			this.buddyView = new BuddyView();
			this.buddyView.Dock = DockStyle.Fill;
			this.buddiesPage.Controls.Add(this.buddyView);
			this.buddyView.update();
		}

		/// <summary>
		/// The chat, signed in with the account, through the proxy set when there is one.
		/// </summary>
		private void startChat()
		{
			// The host is passed only when the proxyMode setting is 2; otherwise it is null. The
			// port is passed either way.
			string proxy = Settings.GetInt("proxyMode") == 2 ? Settings.GetString("proxyHost") : null;
			jabberChat = new JabberChat(this, actor.UserName, actor.Password, Settings.GetString("chatServer"), proxy, Settings.GetInt("proxyPort"));
			buddyView.jabberChat = jabberChat;
		}

		private void chooseBackups()
		{
			using (ChooseBackupsForm form = new ChooseBackupsForm())
			{
				form.ShowDialog(this);
			}
			// Refreshed directly after the modal form closes, since the choices may have changed.
			backupsView.refresh();
		}

		private void showOptions(OptionsDialog.Show show)
		{
			using (OptionsDialog options = new OptionsDialog(this, show))
			{
				options.ShowDialog(this);
			}
			// Options only raise the flag; the next refresh tick redraws from it.
			refreshWanted = true;
		}

		private void importBackups(bool others)
		{
			using (ImportOthersBackupsDialog import = new ImportOthersBackupsDialog(others))
			{
				import.ShowDialog(this);
			}
			backupsView.refresh();
		}

		private void pages_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The Backups view is reloaded each time its tab is selected.
			if (pages.SelectedTab == backupsPage)
				backupsView.refresh();
		}

		public void Exit(bool ask)
		{
			Exit(ask, false);
		}

		/// <summary>
		/// Ends the program, after asking when told to, and runs the updater when told to.
		/// </summary>
		public void Exit(bool ask, bool runUpdate)
		{
			// Marshals to the window's thread, because checkForUpdates and other callers may come
			// from elsewhere.
			if (InvokeRequired)
			{
				Invoke(new Action<bool, bool>(Exit), ask, runUpdate);
				return;
			}
			// With ask set, ConfirmExit comes first; ConfirmQuitNotification is only shown if it
			// returns true. A no to either cancels the exit.
			if (ask && !(Module1.ConfirmExit(Module1.windowsInterface) && Module1.ConfirmQuitNotification(Module1.windowsInterface)))
				return;
			exiting = true;
			// The engine is stopped before it saves. Hiding the tray icon keeps it from lingering
			// after the process ends.
			actor.Stop();
			actor.Save();
			jabberChat.Dispose();
			notifyIcon.Visible = false;
			if (runUpdate)
				Updater.runUpdater();
			Application.Exit();
		}

		/// <summary>
		/// Removes all backups, the account and the settings, then ends the program.
		/// </summary>
		public void __Uninstall()
		{
			if (InvokeRequired)
			{
				Invoke(new MethodInvoker(__Uninstall));
				return;
			}
			if (!Module1.ConfirmRemoveAllBackups(Module1.windowsInterface))
				return;
			// Retries the account deletion while it returns CANNOT_CONNECT and the user agrees to
			// retry. Any other result, or declining, leaves the loop, and the local removal goes
			// on.
			while (AccountService.Delete(actor.UserName, actor.Password) == AccountResult.CANNOT_CONNECT
				&& Module1.ConfirmRetryUninstall(Module1.windowsInterface))
			{
			}
			actor.Stop();
			actor.RemoveAllBackups();
			// Deletes each file directly inside Engine.DataFolder.
			foreach (string file in Directory.GetFiles(Engine.DataFolder))
				File.Delete(file);
			exiting = true;
			notifyIcon.Visible = false;
			Application.Exit();
		}

		public bool ignoreExtension(string ext)
		{
			return backupsView.ignoreExtension(ext);
		}

		/// <summary>
		/// Files in folders with this name are ignored from now on, and their backups removed.
		/// </summary>
		public bool ignorePartialDir(string name)
		{
			// Rejects wildcards and leading or trailing backslashes. "Temp" or "a\\b" pass;
			// "\\Temp" and "Temp*" show the invalid-folder message and return false.
			if (name.Contains("*") || name.Contains("?") || name.StartsWith("\\", StringComparison.Ordinal) || name.EndsWith("\\", StringComparison.Ordinal))
			{
				Module1.ShowInvalidDirectoryMessage(Module1.windowsInterface);
				return false;
			}
			if (!Module1.ConfirmRemoveBackupsInFolder(Module1.windowsInterface, name))
				return false;
			actor.IgnoreFolder(name);
			backupsView.refresh();
			return true;
		}

		/// <summary>
		/// Asks the updater whether there is an update, and when there is, whether to run it.
		/// </summary>
		private void checkForUpdates(bool sayWhenNone)
		{
			// Callers run this on a background thread, so the network check does not block the
			// window. Only the dialogs are invoked onto the window's thread. sayWhenNone is true
			// from the menu and false at startup.
			bool needed = Updater.isUpdateNeeded();
			Invoke(new MethodInvoker(delegate
			{
				if (needed && WindowsInterfaceHelper.instance().questionUpdateDalnoVan())
					Exit(false, true);
				else if (!needed && sayWhenNone)
					WindowsInterfaceHelper.instance().genericMessageBox("You have the latest version of DalnoVan.");
			}));
		}

		/// <summary>
		/// Started with -hide, the window goes as soon as it shows, and only the tray icon stays.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// With -hide, the window hides as soon as it first shows.
			if (hiddenMode)
				Hide();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Only a user's close is turned into hiding to the tray. Other reasons, such as
			// Application.Exit once exiting is set, or a shutdown, close the form normally.
			if (!exiting && e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Hide();
				Module1.ShowMinimiseBalloon(Module1.windowsInterface);
				return;
			}
			base.OnFormClosing(e);
		}

		/// <summary>
		/// What the start leaves until the window's messages run.
		/// </summary>
		private void startTimer_Tick(object sender, EventArgs e)
		{
			// Stopped first so it acts once. It fires 100 ms after the constructor starts it.
			// -uninstall takes the place of the update check.
			startTimer.Stop();
			if (guestMode)
				Module1.ShowGuestModeMessage(Module1.windowsInterface);
			if (hiddenMode)
				Module1.ShowRunningInBackgroundBalloon(Module1.windowsInterface);
			if (uninstallAtStart)
				__Uninstall();
			else if (!noUpdateCheck)
				new Thread(() => checkForUpdates(false)) { IsBackground = true }.Start();
		}

		/// <summary>
		/// The engine's changes reach the window here, on its thread.
		/// </summary>
		private void refreshTimer_Tick(object sender, EventArgs e)
		{
			// Runs every 500 ms. Any number of engine changes in between lead to a single refresh.
			if (!refreshWanted)
				return;
			refreshWanted = false;
			refreshState();
			homePanel.refreshData(true);
			buddyView.update();
			BuddyView.fillBuddyTiles(buddyStrip.TheListView);
			buddyStripLeft.Enabled = buddyStrip.canScrollLeft();
			buddyStripRight.Enabled = buddyStrip.canScrollRight();
			List<string> folders = new List<string>();
			// Locked on the dictionary itself, as the field's contract says. Paths are reduced to
			// distinct folders: C:\a\x, C:\a\y and C:\b\z give C:\a and C:\b. Clearing them means
			// each change is handed on once. The view is called after the lock is released.
			lock (fileChanges)
			{
				foreach (string file in fileChanges.Keys)
				{
					if (!folders.Contains(Path.GetDirectoryName(file)))
						folders.Add(Path.GetDirectoryName(file));
				}
				fileChanges.Clear();
			}
			if (folders.Count > 0)
				backupsView.directoriesChanged(folders);
		}

		/// <summary>
		/// The tray icon and the pause commands follow the engine's state.
		/// </summary>
		private void refreshState()
		{
			// Checked in priority order: paused, then no location online, then pending files, then
			// all backed up.
			if (actor.Paused)
				setTray(BBIcons.systrayBBIconPaused, "DalnoVan - backups paused");
			else if (!actor.Locations().Exists(l => l.Online))
				setTray(BBIcons.systrayBBIconOffline, "DalnoVan - no backup locations online");
			else if (actor.Figures().Pending.Count > 0)
				setTray(BBIcons.systrayBBIconNotBackedUp, "DalnoVan - backing up");
			else
				setTray(BBIcons.systrayBBIconBackedUp, "DalnoVan - all backed up");
			// The main menu item and the tray menu item share one label.
			pauseMenuItem.Text = trayPauseMenuItem.Text = actor.Paused ? "Resume Backups" : "Pause Backups";
		}

		private void setTray(Icon icon, string text)
		{
			notifyIcon.Icon = icon;
			notifyIcon.Text = text;
		}

		private void showWindow(object sender, EventArgs e)
		{
			// Show alone would leave a window that was hidden to the tray behind others; Activate
			// brings it forward.
			Show();
			Activate();
		}

		private void pauseMenuItem_Click(object sender, EventArgs e)
		{
			if (actor.Paused)
				actor.Resume();
			else
				actor.Pause();
		}

		private void updatesMenuItem_Click(object sender, EventArgs e)
		{
			new Thread(() => checkForUpdates(true)) { IsBackground = true }.Start();
		}

		private void exitMenuItem_Click(object sender, EventArgs e)
		{
			Exit(true);
		}

		private void buddyStripLeft_Click(object sender, EventArgs e)
		{
			buddyStrip.scrollLeft();
			// Raising the flag makes the next tick redraw the tiles and re-enable the arrows for
			// the new scroll position.
			refreshWanted = true;
		}

		private void buddyStripRight_Click(object sender, EventArgs e)
		{
			buddyStrip.scrollRight();
			refreshWanted = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				// components owns the tray icon, its menu and both timers, which were all built
				// with it.
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private IContainer components;
		private NotifyIcon notifyIcon;
		private ContextMenuStrip trayMenu;
		private ToolStripMenuItem trayOpenMenuItem;
		private ToolStripMenuItem trayPauseMenuItem;
		private ToolStripMenuItem trayExitMenuItem;
		private MenuStrip mainMenu;
		private ToolStripMenuItem fileMenu;
		private ToolStripMenuItem pauseMenuItem;
		private ToolStripMenuItem updatesMenuItem;
		private ToolStripMenuItem exitMenuItem;
		private ToolStripMenuItem trayOptionsMenuItem;
		private ToolStripMenuItem chooseBackupsMenuItem;
		private ToolStripMenuItem importMineMenuItem;
		private ToolStripMenuItem importOthersMenuItem;
		private ToolStripMenuItem toolsMenu;
		private ToolStripMenuItem optionsMenuItem;
		private ToolStripMenuItem buddyDetailsMenuItem;
		private TabControl pages;
		private TabPage homePage;
		private TabPage backupsPage;
		private TabPage buddiesPage;
		private Panel buddyStripPanel;
		private BuddyListView buddyStrip;
		private Button buddyStripLeft;
		private Button buddyStripRight;
		private System.Windows.Forms.Timer startTimer;
		private System.Windows.Forms.Timer refreshTimer;

		/// <summary>
		/// refreshTimer is enabled here. startTimer is left stopped until the end of the
		/// constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.notifyIcon = new NotifyIcon(this.components);
			this.trayMenu = new ContextMenuStrip(this.components);
			this.trayOpenMenuItem = new ToolStripMenuItem();
			this.trayPauseMenuItem = new ToolStripMenuItem();
			this.trayExitMenuItem = new ToolStripMenuItem();
			this.trayOptionsMenuItem = new ToolStripMenuItem();
			this.chooseBackupsMenuItem = new ToolStripMenuItem();
			this.importMineMenuItem = new ToolStripMenuItem();
			this.importOthersMenuItem = new ToolStripMenuItem();
			this.toolsMenu = new ToolStripMenuItem();
			this.optionsMenuItem = new ToolStripMenuItem();
			this.buddyDetailsMenuItem = new ToolStripMenuItem();
			this.mainMenu = new MenuStrip();
			this.fileMenu = new ToolStripMenuItem();
			this.pauseMenuItem = new ToolStripMenuItem();
			this.updatesMenuItem = new ToolStripMenuItem();
			this.exitMenuItem = new ToolStripMenuItem();
			this.pages = new TabControl();
			this.homePage = new TabPage();
			this.backupsPage = new TabPage();
			this.buddiesPage = new TabPage();
			this.buddyStripPanel = new Panel();
			this.buddyStrip = new BuddyListView();
			this.buddyStripLeft = new Button();
			this.buddyStripRight = new Button();
			this.startTimer = new System.Windows.Forms.Timer(this.components);
			this.refreshTimer = new System.Windows.Forms.Timer(this.components);
			this.trayMenu.SuspendLayout();
			this.mainMenu.SuspendLayout();
			this.pages.SuspendLayout();
			this.SuspendLayout();
			// 
			// notifyIcon
			// 
			this.notifyIcon.ContextMenuStrip = this.trayMenu;
			this.notifyIcon.Icon = BBIcons.systrayBBIconBackedUp;
			this.notifyIcon.Text = "DalnoVan";
			this.notifyIcon.Visible = true;
			this.notifyIcon.DoubleClick += new EventHandler(this.showWindow);
			this.notifyIcon.BalloonTipClicked += new EventHandler(this.showWindow);
			// 
			// trayMenu
			// 
			this.trayMenu.Items.AddRange(new ToolStripItem[] {
				this.trayOpenMenuItem,
				this.trayPauseMenuItem,
				this.trayOptionsMenuItem,
				this.trayExitMenuItem});
			this.trayMenu.Name = "trayMenu";
			this.trayOpenMenuItem.Name = "trayOpenMenuItem";
			this.trayOpenMenuItem.Text = "Open DalnoVan";
			this.trayOpenMenuItem.Click += new EventHandler(this.showWindow);
			this.trayPauseMenuItem.Name = "trayPauseMenuItem";
			this.trayPauseMenuItem.Text = "Pause Backups";
			this.trayPauseMenuItem.Click += new EventHandler(this.pauseMenuItem_Click);
			this.trayOptionsMenuItem.Name = "trayOptionsMenuItem";
			this.trayOptionsMenuItem.Text = "Options...";
			this.trayOptionsMenuItem.Click += delegate { showOptions(OptionsDialog.Show.ALL); };
			this.trayExitMenuItem.Name = "trayExitMenuItem";
			this.trayExitMenuItem.Text = "Exit";
			this.trayExitMenuItem.Click += new EventHandler(this.exitMenuItem_Click);
			// 
			// mainMenu
			// 
			this.mainMenu.Items.AddRange(new ToolStripItem[] {
				this.fileMenu,
				this.toolsMenu});
			this.mainMenu.Name = "mainMenu";
			this.fileMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.chooseBackupsMenuItem,
				this.importMineMenuItem,
				this.importOthersMenuItem,
				new ToolStripSeparator(),
				this.pauseMenuItem,
				this.updatesMenuItem,
				new ToolStripSeparator(),
				this.exitMenuItem});
			this.fileMenu.Name = "fileMenu";
			this.fileMenu.Text = "&File";
			this.chooseBackupsMenuItem.Name = "chooseBackupsMenuItem";
			this.chooseBackupsMenuItem.Text = "Choose Backups...";
			this.chooseBackupsMenuItem.Click += delegate { chooseBackups(); };
			this.importMineMenuItem.Name = "importMineMenuItem";
			this.importMineMenuItem.Text = "Import My Backups...";
			this.importMineMenuItem.Click += delegate { importBackups(false); };
			this.importOthersMenuItem.Name = "importOthersMenuItem";
			this.importOthersMenuItem.Text = "Import Others' Backups...";
			this.importOthersMenuItem.Click += delegate { importBackups(true); };
			this.toolsMenu.DropDownItems.AddRange(new ToolStripItem[] {
				this.optionsMenuItem,
				this.buddyDetailsMenuItem});
			this.toolsMenu.Name = "toolsMenu";
			this.toolsMenu.Text = "&Tools";
			this.optionsMenuItem.Name = "optionsMenuItem";
			this.optionsMenuItem.Text = "Options...";
			this.optionsMenuItem.Click += delegate { showOptions(OptionsDialog.Show.ALL); };
			this.buddyDetailsMenuItem.Name = "buddyDetailsMenuItem";
			this.buddyDetailsMenuItem.Text = "Buddy Details";
			this.buddyDetailsMenuItem.CheckOnClick = true;
			this.buddyDetailsMenuItem.Click += delegate { buddyView.flipDebugMode(); buddyView.update(); };
			this.pauseMenuItem.Name = "pauseMenuItem";
			this.pauseMenuItem.Text = "Pause Backups";
			this.pauseMenuItem.Click += new EventHandler(this.pauseMenuItem_Click);
			this.updatesMenuItem.Name = "updatesMenuItem";
			this.updatesMenuItem.Text = "Check for Updates";
			this.updatesMenuItem.Click += new EventHandler(this.updatesMenuItem_Click);
			this.exitMenuItem.Name = "exitMenuItem";
			this.exitMenuItem.Text = "Exit";
			this.exitMenuItem.Click += new EventHandler(this.exitMenuItem_Click);
			// 
			// pages
			// 
			this.pages.Controls.Add(this.homePage);
			this.pages.Controls.Add(this.backupsPage);
			this.pages.Controls.Add(this.buddiesPage);
			this.pages.Dock = DockStyle.Fill;
			this.pages.Name = "pages";
			this.pages.SelectedIndexChanged += new EventHandler(this.pages_SelectedIndexChanged);
			this.homePage.Controls.Add(this.buddyStripPanel);
			this.homePage.Name = "homePage";
			this.homePage.Text = "Home";
			this.backupsPage.Name = "backupsPage";
			this.backupsPage.Text = "Backups";
			this.buddiesPage.Name = "buddiesPage";
			this.buddiesPage.Text = "Buddies";
			// 
			// buddyStripPanel: the buddies as tiles, slid left and right where they overflow
			// 
			this.buddyStripPanel.Controls.Add(this.buddyStrip);
			this.buddyStripPanel.Controls.Add(this.buddyStripLeft);
			this.buddyStripPanel.Controls.Add(this.buddyStripRight);
			this.buddyStripPanel.Dock = DockStyle.Bottom;
			this.buddyStripPanel.Height = 60;
			this.buddyStripPanel.Name = "buddyStripPanel";
			this.buddyStrip.Dock = DockStyle.Fill;
			this.buddyStrip.Name = "buddyStrip";
			this.buddyStripLeft.Dock = DockStyle.Left;
			this.buddyStripLeft.Name = "buddyStripLeft";
			this.buddyStripLeft.Text = "<";
			this.buddyStripLeft.Width = 24;
			this.buddyStripLeft.Click += new EventHandler(this.buddyStripLeft_Click);
			this.buddyStripRight.Dock = DockStyle.Right;
			this.buddyStripRight.Name = "buddyStripRight";
			this.buddyStripRight.Text = ">";
			this.buddyStripRight.Width = 24;
			this.buddyStripRight.Click += new EventHandler(this.buddyStripRight_Click);
			// 
			// startTimer, refreshTimer
			// 
			this.startTimer.Interval = 100;
			this.startTimer.Tick += new EventHandler(this.startTimer_Tick);
			this.refreshTimer.Interval = 500;
			this.refreshTimer.Enabled = true;
			this.refreshTimer.Tick += new EventHandler(this.refreshTimer_Tick);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.ClientSize = new Size(760, 600);
			this.Controls.Add(this.pages);
			this.Controls.Add(this.mainMenu);
			this.MainMenuStrip = this.mainMenu;
			this.Name = "MainForm";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "DalnoVan";
			this.trayMenu.ResumeLayout(false);
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			this.pages.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
