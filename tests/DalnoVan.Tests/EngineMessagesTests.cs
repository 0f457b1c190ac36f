/*
 * Runs the client inside the test process and checks what the engine tells the user from the
 * start: large files, fewer buddies than copies, running out of space, a repaired database, and
 * the first run's account setup with its errors. Each test prepares the data folder and settings,
 * then queues answers with Ui.Answer before Client.Run so that every dialog finds its answer.
 * Afterwards it reads the texts shown, in order, from Ui.Shown. Dispose stops the client after
 * every test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using FrontEnd_DotNet;
using SafetyNet;
using Xunit;

namespace DalnoVan.Tests
{
	/// <summary>
	/// What the engine tells the user, and the first run's account setup, from the client's start.
	/// </summary>
	public class EngineMessagesTests : IDisposable
	{
		public void Dispose()
		{
			Client.Stop();
		}

		private static Action<Form> signUp(string name, string password)
		{
			// The answer casts the form to the setup wizard, so it must be queued at the place
			// where the wizard is expected.
			return wizard =>
			{
				((UserSetupWizard)wizard).userNameTextBox.Text = name;
				((UserSetupWizard)wizard).passwordTextBox.Text = password;
				Ui.findButton(wizard, "OK").PerformClick();
			};
		}

		/// <summary>
		/// A started client with a location and a backup set of the files given.
		/// </summary>
		private static Engine backingUp(string files)
		{
			Engine engine = Client.Form.actor;
			engine.AddLocalLocation(Helpers.NewFolder(), "Stick", 42, true);
			engine.AddToBackupSets(files);
			return engine;
		}

		[Fact]
		public void ALargeFileIsBackedUpOnlyWhenTheUserSaysSo()
		{
			Client.Prepare(true);
			// A 1 MB limit makes the 2 MB file (2 << 20 bytes) one the engine asks about.
			Settings.SetInt("warnLargeFilesMB", 1);
			Engine.Instance.Save();
			string files = Client.NewFiles();
			string big = Path.Combine(files, "big.iso");
			File.WriteAllBytes(big, new byte[2 << 20]);
			Client.Run();
			// The first answer declines, so the first scan leaves the large file out.
			Ui.Answer("Don't Backup");
			Engine engine = backingUp(files);
			// Waits both for the one question and for the scan to finish before checking that
			// nothing was backed up.
			Assert.True(Helpers.WaitFor(() => Ui.Shown.Count == 1 && engine.Scanned, 30));
			Assert.Contains("big.iso", Ui.Shown[0]);
			Assert.False(engine.ContainsBackups(big));

			// The second answer accepts, and rewriting the file at 3 MB (3 << 20) and rescanning
			// asks again and this time backs it up.
			Ui.Answer("Backup");
			File.WriteAllBytes(big, new byte[3 << 20]);
			engine.Rescan();
			Assert.True(Helpers.WaitFor(() => engine.ContainsBackups(big), 30));
		}

		[Fact]
		public void FewerBuddiesThanCopiesIsPointedOut()
		{
			Client.Prepare(true);
			// Three copies with one location to back up to brings up the message that names 3
			// copies and 1 buddies.
			Settings.SetInt("backupCopies", 3);
			Engine.Instance.Save();
			Client.Run();
			Ui.Answer("OK");
			backingUp(Client.NewFiles("a.txt"));
			Assert.True(Helpers.WaitFor(() => Ui.Shown.Count == 1, 30));
			Assert.Contains("save 3 copies of each file to different buddies. However you only have 1 buddies", Ui.Shown[0]);
		}

		[Fact]
		public void RunningOutOfSpaceShowsABalloon()
		{
			Client.Prepare(true);
			// An allowance of 0 GB leaves no room, so the set isn't backed up and the tray shows
			// the out-of-space balloon.
			Settings.SetInt("backupAllowanceGB", 0);
			Engine.Instance.Save();
			Client.Run();
			string files = Client.NewFiles("a.txt");
			Engine engine = backingUp(files);
			NotifyIcon tray = WindowsInterfaceHelper.instance().notifyIcon;
			Assert.True(Helpers.WaitFor(() => Ui.Run(() => tray.BalloonTipTitle) == "DalnoVan - running out of space", 30));
			Assert.False(engine.ContainsBackups(files));
			// Its click opens the window, even where the window was hidden
			Ui.Run(() => Client.Form.Hide());
			// The balloon's click handler, kept in the tray icon's Tag, is called directly as a
			// click would call it.
			Ui.Run(() => ((EventHandler)tray.Tag)(tray, EventArgs.Empty));
			Assert.True(Ui.Run(() => Client.Form.Visible));
		}

		[Fact]
		public void ADamagedDatabaseIsRepairedAndTheLostDetailsAskedFor()
		{
			Client.Prepare(true);
			// Truncated XML makes the start repair the database: three messages are answered with
			// OK, then the setup wizard asks again for the lost account.
			File.WriteAllText(Path.Combine(Engine.DataFolder, "engine.xml"), "<EngineData><broken");
			Ui.Answer("OK", "OK", "OK", signUp("dave", "secret12"));
			Client.Run();
			Assert.Contains("needs to repair its database", Ui.Shown[0]);
			Assert.Contains("lost your backed up data", Ui.Shown[1]);
			Assert.Contains("lost your login details", Ui.Shown[2]);
			Assert.Equal("dave", Client.Form.actor.UserName);
		}

		[Fact]
		public void TheFirstRunSetsUpAnAccountUntilItSucceeds()
		{
			Client.Prepare(false);
			// An account already holds that name, so a sign-up with it fails.
			AccountService.Create("alice", "secret12", null);
			// Five answers in order: a password that is too short, OK on its error, the taken
			// name, OK on its error, then a sign-up that succeeds; Shown[1] and Shown[3] are the
			// two errors.
			Ui.Answer(signUp("carol", "123"), "OK", signUp("alice", "secret12"), "OK", signUp("carol", "secret12"));
			Client.Run();
			Assert.Contains("The password is too short", Ui.Shown[1]);
			Assert.Contains("The username \"alice\" is already in use", Ui.Shown[3]);
			Assert.Equal(5, Ui.Shown.Count);
			Assert.Equal("carol", Client.Form.actor.UserName);
		}

		[Fact]
		public void AnUnreachableAccountServiceIsReported()
		{
			Client.Prepare(false);
			// A path in the data folder that doesn't exist as the account service makes the first
			// sign-up fail to connect.
			Settings.SetString("accountService", Path.Combine(Client.DataFolder, "unreachable"));
			Engine.Instance.Save();
			Ui.Answer(signUp("carol", "secret12"), (Action<Form>)(dialog =>
			{
				// The error's answer clears the setting before OK, so the retried sign-up no
				// longer uses the unreachable path.
				Settings.SetString("accountService", "");
				Ui.findButton(dialog, "OK").PerformClick();
			}), signUp("carol", "secret12"));
			Client.Run();
			Assert.Contains("Cannot connect to accounts.example", Ui.Shown[1]);
			Assert.Equal("carol", Client.Form.actor.UserName);
		}

		[Fact]
		public void GivingUpTheFirstRunsSetupEndsTheProgram()
		{
			string installation = Helpers.NewInstallation();
			// A new, empty data folder, so the separate process starts with first-run setup.
			Process client = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-noupdatecheck", installation, Helpers.NewFolder());
			Assert.True(Helpers.WaitFor(() => Helpers.Press("DalnoVan Setup", "Escape"), 30));
			// The message box, the one window of that name shown: the main window isn't yet
			Assert.True(Helpers.WaitFor(() => Helpers.Press("DalnoVan", "Return"), 30));
			// Escaping setup and closing its message ends the process without a main window.
			Assert.True(client.WaitForExit(30000));
		}
	}
}
