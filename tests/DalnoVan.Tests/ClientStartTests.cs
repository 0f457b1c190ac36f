/*
 * Runs the client as separate processes from a copied installation on the tests' own display, and
 * checks how a start behaves beside a client that is already running. A second start shows the
 * running client, "-exit" and "-uninstall" end it, a start that can't reach it says so and ends,
 * and a first start sets up the account and then offers the update. Each test gives its processes
 * a new data folder, which also holds the single-instance socket. Each test ends every client it
 * starts, by "-exit" or by waiting for it to end.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace DalnoVan.Tests
{
	public class ClientStartTests
	{
		[Fact]
		public void ExitOnTheCommandLineClosesTheRunningClient()
		{
			string installation = Helpers.NewInstallation();
			// Prepare writes an account and settings into a new data folder from inside the test
			// process, and the child is given that folder, so it starts without first-run setup.
			Client.Prepare(true);
			string data = Client.DataFolder;
			Process client = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-noupdatecheck", installation, data);
			// The second process is started only once the first client's window exists, so "-exit"
			// has a client to reach.
			Assert.True(Helpers.WaitForWindow("DalnoVan", 30));

			Process second = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-exit", installation, data);
			// The "-exit" start hands its request over and ends, and the running client must end
			// too.
			Assert.True(second.WaitForExit(30000));
			Assert.True(client.WaitForExit(30000));
		}

		[Fact]
		public void AFirstStartSetsUpTheAccountOpensTheWindowThenOffersTheUpdate()
		{
			string installation = Helpers.NewInstallation();
			string host = Helpers.NewFolder();
			// The stub update host is copied to a new folder and passed to the client as a file
			// URL through "-updateHost".
			foreach (string file in Directory.GetFiles(Helpers.UpdateHostFolder))
				File.Copy(file, Path.Combine(host, Path.GetFileName(file)));
			string data = Helpers.NewFolder();
			string updateHost = "-updateHost=" + Helpers.FileUrl(host);
			Process client = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), updateHost, installation, data);
			// Types the new user name, moves to the password field with Tab, types the password
			// and confirms with Return, retrying until the setup window shows.
			Assert.True(Helpers.WaitFor(() => Helpers.Press("DalnoVan Setup", "c a r o l Tab s e c r e t 1 2 Return"), 60));

			// The main window, then the question above it, which takes the key
			Assert.True(Helpers.WaitFor(() => Helpers.Shell("xdotool search --onlyvisible --name ^DalnoVan$ | wc -l | grep -qx 2"), 60));
			// The account from setup is already saved in engine.xml before the update question is
			// answered.
			Assert.Contains("<UserName>carol</UserName>", File.ReadAllText(Path.Combine(data, "DalnoVan", "engine.xml")));
			// The question and the main window share one title, and PressAll lets the window in
			// front, the question, take Return and accept the update.
			Helpers.PressAll("DalnoVan", "Return");

			// The client ends and the updater starts it again with its arguments
			Assert.True(client.WaitForExit(60000));
			// The restarted client is found by a command line holding the update host argument
			// followed by "-noupdatecheck", which the first start didn't have.
			Assert.True(Helpers.WaitFor(() => Helpers.FindProcess(updateHost, "-noupdatecheck") != 0, 60));
			int restarted = Helpers.FindProcess(updateHost, "-noupdatecheck");
			Assert.True(Helpers.WaitForWindow("DalnoVan", 30));
			Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-exit", installation, data).WaitForExit();
			// The restarted client isn't a child of the test, so its end is seen when its /proc
			// entry disappears.
			Assert.True(Helpers.WaitFor(() => !Directory.Exists("/proc/" + restarted), 30));
		}

		[Fact]
		public void ASecondStartShowsTheRunningClient()
		{
			string installation = Helpers.NewInstallation();
			Client.Prepare(true);
			string data = Client.DataFolder;
			// With "-hide" the window exists but isn't shown: WaitForWindow finds it, and Press
			// fails because it looks only for visible windows.
			Process client = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-hide -noupdatecheck", installation, data);
			Assert.True(Helpers.WaitForWindow("DalnoVan", 30));
			Assert.True(Helpers.WaitFor(() => !Helpers.Press("DalnoVan", "shift"), 30));

			Process second = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-noupdatecheck", installation, data);
			Assert.True(second.WaitForExit(30000));
			// Press succeeds only once a window of that title is visible, which shows that the
			// second start revealed the running client.
			Assert.True(Helpers.WaitFor(() => Helpers.Press("DalnoVan", "shift"), 30));
			Assert.False(client.HasExited);
			Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-exit", installation, data).WaitForExit();
			Assert.True(client.WaitForExit(30000));
		}

		[Fact]
		public void AStartBesideAClientThatDoesNotAnswerSaysSoAndEnds()
		{
			string installation = Helpers.NewInstallation();
			Client.Prepare(true);
			string data = Client.DataFolder;
			Process client = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-hide -noupdatecheck", installation, data);
			// The engine.pid file in the data folder is the sign that the hidden client has
			// started.
			Assert.True(Helpers.WaitFor(() => File.Exists(Path.Combine(data, "DalnoVan", "engine.pid")), 30));

			// Another temporary folder: the second start doesn't reach the running one's socket
			Process second = Helpers.Run("env", "TMPDIR=" + Helpers.NewFolder() + " mono DalnoVan.exe -noupdatecheck", installation, data);
			// Its message, beside the running one's balloon of the same title
			Assert.True(Helpers.WaitFor(() =>
			{
				// Return goes to every window of that title on each round, so the second start's
				// message is closed whichever window is in front, until that process ends.
				Helpers.PressAll("DalnoVan", "Return");
				return second.HasExited;
			}, 30));
			Assert.False(client.HasExited);
			Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-exit", installation, data).WaitForExit();
			Assert.True(client.WaitForExit(30000));
		}

		[Fact]
		public void UninstallOnTheCommandLineRemovesAllAndEndsTheRunningClient()
		{
			string installation = Helpers.NewInstallation();
			Client.Prepare(true);
			string data = Client.DataFolder;
			Process client = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-hide -noupdatecheck", installation, data);
			Assert.True(Helpers.WaitForWindow("DalnoVan", 30));

			Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-uninstall", installation, data).WaitForExit();
			// Return answers the window that the uninstall brings up in the running client.
			Assert.True(Helpers.WaitFor(() => Helpers.Press("DalnoVan", "Return"), 30));
			Assert.True(client.WaitForExit(30000));
			// Only files directly in the client's data folder are checked, and none may be left.
			Assert.Empty(Directory.GetFiles(Path.Combine(data, "DalnoVan")));
		}
	}
}
