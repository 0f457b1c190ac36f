/*
 * Drives the client's main window and tray through the Client, Helpers and Ui test helpers. Each
 * test starts the client, queues dialog answers with Ui.Answer before the action that shows the
 * dialogs, and then checks the recorded dialog texts in Ui.Shown along with the form and engine
 * state. Anything that ends the program goes through ending. Dispose resets the shared static
 * state so that the next test starts afresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using FrontEnd_DotNet;
using SafetyNet;
using Xunit;

namespace DalnoVan.Tests
{
	/// <summary>
	/// The main window from the client's start: its pages, menus and tray icon, closing and
	/// exiting, checking for updates, uninstalling and guest mode.
	/// </summary>
	public class MainWindowTests : IDisposable
	{
		/// <summary>
		/// xUnit disposes the class after each test. Everything reset here is static, so without it
		/// the state would carry into the next test.
		/// </summary>
		public void Dispose()
		{
			// The override is a static field, so an update host from one test would otherwise stay
			// in force for the tests after it.
			FrontEnd_DotNet.Updater.urlOverride = null;
			// A balloon left open closes itself by a timer, which fails once the tests have ended;
			// hiding the icon closes it, as Exit does
			if (Client.Form != null)
				Ui.Run(() => WindowsInterfaceHelper.instance().notifyIcon.Visible = false);
			Client.Stop();
		}

		/// <summary>
		/// A menu item that opens a modal dialog only returns once that dialog closes, inside this
		/// Ui.Run call. Its answers must therefore be queued with Ui.Answer before the click.
		/// </summary>
		private static void click(string menuItem)
		{
			Ui.Run(() => Helpers.Get<ToolStripMenuItem>(Client.Form, menuItem).PerformClick());
		}

		/// <summary>
		/// Runs what ends the program: Application.Exit leaves a quit message that would end the
		/// tests' own message loop, so it is taken here.
		/// </summary>
		private static void ending(Action action)
		{
			Ui.Run(() =>
			{
				action();
				Application.DoEvents();
			});
		}

		/// <summary>
		/// Ticks the dialog's save-response box and then clicks Yes, so the choice is stored. The
		/// third part of ExitAsksTwiceAndRemembersNotToAskAgain relies on this to exit with a
		/// single dialog.
		/// </summary>
		private static readonly Action<Form> dontAskAgain = box =>
		{
			Helpers.Get<CheckBox>(box, "saveResponseCheckBox").Checked = true;
			Ui.findButton(box, "Yes").PerformClick();
		};

		[Fact]
		public void ThePagesMenusAndHomePanelOpenWhatTheySay()
		{
			MainForm form = Client.Start(true);
			TabControl pages = Helpers.Get<TabControl>(form, "pages");
			Assert.Equal("Home Backups Buddies", Ui.Run(() => pages.TabPages[0].Text + " " + pages.TabPages[1].Text + " " + pages.TabPages[2].Text));
			List<string> tabs = new List<string>();
			// For an options dialog, the first tab page's text is recorded; any other dialog
			// records "". Options opened from a home-page link show only the linked tab, so page 0
			// is that tab.
			Action<Form> record = dialog =>
			{
				tabs.Add(dialog is OptionsDialog ? Helpers.Get<TabControl>(dialog, "userSettingsTab").TabPages[0].Text : "");
				dialog.Close();
			};
			// One answer for each of the four menu clicks below; each answer records the dialog
			// and closes it.
			Ui.Answer(record, record, record, record);
			click("chooseBackupsMenuItem");
			click("optionsMenuItem");
			click("importMineMenuItem");
			click("importOthersMenuItem");
			// Each Shown entry is the title, a colon, then the dialog's texts. Cutting at the
			// first ':' keeps only the title, which works only while the titles contain no colon.
			Assert.Equal(new[] { "DalnoVan - Choose Backups", "DalnoVan Options", "DalnoVan - Import Backups", "DalnoVan - Import Backups" }, Ui.Shown.ConvertAll(s => s.Substring(0, s.IndexOf(':'))).ToArray());

			click("pauseMenuItem");
			Assert.True(form.actor.Paused);
			// Paused is set as soon as the click handler runs, but the menu text is updated later,
			// so it is polled.
			Assert.True(Helpers.WaitFor(() => Ui.Run(() => Helpers.Get<ToolStripMenuItem>(form, "pauseMenuItem").Text) == "Resume Backups", 30));

			HomePanel home = Helpers.Get<HomePanel>(form, "homePanel");
			// Six raises but only four answers: ResumeBackups and BrowseBackups show no dialog.
			// ResumeBackups clears the pause, and BrowseBackups switches to the Backups page.
			Ui.Answer(record, record, record, record);
			foreach (string raise in new[] { "raise_ResumeBackups", "raise_ChooseBackups", "raise_AddBuddies", "raise_IncreaseBackupSpace", "raise_ChangeBandwidthThrottle", "raise_BrowseBackups" })
				Ui.Run(() => Helpers.Call(home, raise));
			Assert.False(form.actor.Paused);
			Assert.Equal(new[] { "DalnoVan - Choose Backups", "Add Backup Location", "DalnoVan Options", "DalnoVan Options" }, Ui.Shown.ConvertAll(s => s.Substring(0, s.IndexOf(':'))).ToArray());
			// Entries 0 to 3 came from the menu clicks, so the home-panel dialogs' tabs start at
			// index 4. The two options dialogs recorded "Backup Space" and "Bandwidth Limits".
			Assert.Equal(new[] { "", "", "Backup Space", "Bandwidth Limits" }, tabs.GetRange(4, 4).ToArray());
			Assert.Equal("Backups", Ui.Run(() => pages.SelectedTab.Text));
		}

		[Fact]
		public void TheTrayFollowsTheEngineAndItsMenuPausesOpensAndExits()
		{
			// Two copies wanted of one location's: the files stay not fully backed up
			Client.Prepare(true);
			Settings.SetInt("backupCopies", 2);
			Engine.Instance.Save();
			Ui.Answer("OK");
			MainForm form = Client.Run();
			NotifyIcon tray = WindowsInterfaceHelper.instance().notifyIcon;
			// Polls until the tray shows both the given tooltip text and the given icon object.
			Func<string, System.Drawing.Icon, bool> shows = (text, icon) => Helpers.WaitFor(() => Ui.Run(() => tray.Text == text && tray.Icon == icon), 30);
			Assert.True(shows("DalnoVan - no backup locations online", BBIcons.systrayBBIconOffline));
			form.actor.AddLocalLocation(Helpers.NewFolder(), "Stick", 42, true);
			form.actor.AddToBackupSets(Client.NewFiles("a.txt"));
			Assert.True(shows("DalnoVan - backing up", BBIcons.systrayBBIconNotBackedUp));
			// Asking for one copy instead of two lets the single location hold enough copies, so
			// the state turns to all backed up.
			Settings.SetInt("backupCopies", 1);
			form.actor.Save();
			Assert.True(shows("DalnoVan - all backed up", BBIcons.systrayBBIconBackedUp));

			click("trayPauseMenuItem");
			Assert.True(shows("DalnoVan - backups paused", BBIcons.systrayBBIconPaused));
			click("trayPauseMenuItem");
			Assert.True(shows("DalnoVan - all backed up", BBIcons.systrayBBIconBackedUp));

			Ui.Run(() => form.Hide());
			click("trayOpenMenuItem");
			Assert.True(Ui.Run(() => form.Visible));
			// Exit asks twice, as ExitAsksTwiceAndRemembersNotToAskAgain shows: "Exit" and then
			// "Yes" answer the two questions.
			Ui.Answer("Exit", "Yes");
			ending(() => Helpers.Get<ToolStripMenuItem>(form, "trayExitMenuItem").PerformClick());
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void HiddenAndClosedTheClientKeepsRunningInTheTray()
		{
			MainForm form = Client.Start(true, "-hide");
			NotifyIcon tray = WindowsInterfaceHelper.instance().notifyIcon;
			Assert.True(Helpers.WaitFor(() => Ui.Run(() => tray.BalloonTipTitle) == "DalnoVan is running", 30));
			Assert.False(Ui.Run(() => form.Visible));
			// OnBalloonTipClicked is called through Helpers.Call to stand in for a click on the
			// balloon.
			Ui.Run(() => Helpers.Call(tray, "OnBalloonTipClicked", EventArgs.Empty));
			Assert.True(Ui.Run(() => form.Visible));

			// Closing the window only hides it. The form stays undisposed, and the tray balloon
			// reports that the client is still running.
			Ui.Run(() => form.Close());
			Assert.False(Ui.Run(() => form.Visible || form.IsDisposed));
			Assert.Equal("DalnoVan is running in background", Ui.Run(() => tray.BalloonTipTitle));
		}

		[Fact]
		public void ExitAsksTwiceAndRemembersNotToAskAgain()
		{
			MainForm form = Client.Start(true);
			// The first click's question gets Cancel, which stops there. The second click gets
			// Exit and then No on the warning, giving three dialogs in all.
			Ui.Answer("Cancel", "Exit", "No");
			click("exitMenuItem");
			click("exitMenuItem");
			Assert.Equal(3, Ui.Shown.Count);
			Assert.Contains("Quitting DalnoVan will mean your files are no longer protected", Ui.Shown[2]);
			Assert.False(form.IsDisposed);

			Ui.Answer("Exit", dontAskAgain);
			ending(() => Helpers.Get<ToolStripMenuItem>(form, "exitMenuItem").PerformClick());
			Assert.True(form.IsDisposed);

			// Started again on the same data: the stored answer skips the warning, so only the
			// first question shows.
			form = Client.Run();
			Ui.Answer("Exit");
			ending(() => Helpers.Get<ToolStripMenuItem>(form, "exitMenuItem").PerformClick());
			Assert.Single(Ui.Shown);
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void CheckForUpdatesAsksToUpdateOrSaysThereIsNone()
		{
			string host = Helpers.NewFolder();
			File.Copy(Path.Combine(Helpers.TestFolder, "VERSION"), Path.Combine(host, "VERSION"));
			// The update host is a local folder holding a VERSION file. Swapping that file
			// switches the check between "latest" and "update available".
			MainForm form = Client.Start(true, "-updateHost=" + Helpers.FileUrl(host));
			Ui.Answer("OK");
			click("updatesMenuItem");
			// The result dialog only shows after the click has returned, so the test waits for it.
			Assert.True(Helpers.WaitFor(() => Ui.Shown.Count == 1, 30));
			Assert.Contains("You have the latest version of DalnoVan.", Ui.Shown[0]);

			File.Copy(Path.Combine(Helpers.UpdateHostFolder, "VERSION"), Path.Combine(host, "VERSION"), true);
			// Cancel declines the update; the form is checked once the dialog is gone.
			Ui.Answer("Cancel");
			click("updatesMenuItem");
			Assert.True(Helpers.WaitFor(() => Ui.Shown.Count == 1, 30));
			Assert.Contains("An update is available for DalnoVan", Ui.Shown[0]);
			Ui.WaitForDialogs();
			Assert.False(form.IsDisposed);
		}

		[Fact]
		public void UninstallingRemovesBackupsSettingsAndAccount()
		{
			Client.Prepare(true);
			// The account service is pointed at a path that cannot be reached, so the first
			// account deletion fails with a connection error.
			Settings.SetString("accountService", Path.Combine(Client.DataFolder, "unreachable"));
			Engine.Instance.Save();
			MainForm form = Client.Run();
			string location = Helpers.NewFolder();
			form.actor.AddLocalLocation(location, "Stick", 42, true);
			string files = Client.NewFiles("a.txt");
			form.actor.AddToBackupSets(files);
			Assert.True(Helpers.WaitFor(() => form.actor.ContainsBackups(files), 30));

			// As a second start with -uninstall does
			Ui.Answer("Cancel");
			Ui.Run(() => form.__Uninstall());
			Assert.True(form.actor.ContainsBackups(files) && !form.IsDisposed);
			// Three dialogs: the removal choice, a first connection error answered with Retry, and
			// a second one. The second handler clears the setting before clicking Retry, which
			// lets the deletion go through, as the final assertions show.
			Ui.Answer("Remove all backups", "Retry", (Action<Form>)(box =>
			{
				Settings.SetString("accountService", "");
				Ui.findButton(box, "Retry").PerformClick();
			}));
			ending(() => form.__Uninstall());
			Assert.Contains("can't connect to the main server", Ui.Shown[1]);
			Assert.Equal(3, Ui.Shown.Count);
			Assert.True(form.IsDisposed);
			Assert.Empty(Directory.GetFiles(Engine.DataFolder));
			Assert.Empty(Directory.GetFiles(location, "*", SearchOption.AllDirectories));
			// The account service no longer accepts the old user and password.
			Assert.Equal(AccountResult.INCORRECT_PASSWORD, AccountService.Delete(Client.User, Client.Password));
		}

		[Fact]
		public void GuestModeOnlyRestores()
		{
			Client.Prepare(true);
			Ui.Answer("OK");
			MainForm form = Client.Run("-guest");
			Assert.True(Helpers.WaitFor(() => Ui.Shown.Count == 1, 30));
			Assert.Contains("special \"guest\" mode", Ui.Shown[0]);
			BackupsView view = Helpers.Get<BackupsView>(form, "backupsView");
			// The files list's private mode field, read by reflection and compared by its enum
			// name.
			Assert.Equal("RESTORE", Helpers.Get<object>(Helpers.Get<FileSystemList>(view, "fsListFiles"), "mode").ToString());
			form.actor.AddLocalLocation(Helpers.NewFolder(), "Stick", 42, true);
			string files = Client.NewFiles("a.txt");
			form.actor.AddToBackupSets(files);
			// The UI thread runs for two seconds, and no backup may appear in that time.
			Ui.Pump(2000);
			Assert.False(form.actor.ContainsBackups(files));
		}
	}
}
