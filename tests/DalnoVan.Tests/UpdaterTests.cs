using System.Diagnostics;
using System.IO;
using Xunit;

namespace DalnoVan.Tests
{
	public class UpdaterTests
	{
		private static int RunUpdater(string installation, string arguments, string data)
		{
			Process updater = Helpers.Run(Path.Combine(installation, "DalnoVanUpdater.exe"), arguments, installation, data);
			updater.WaitForExit();
			return updater.ExitCode;
		}

		[Fact]
		public void ACheckOfAnUpdateFolderThatCantBeReadEndsWithThree()
		{
			string installation = Helpers.NewInstallation();
			Assert.Equal(3, RunUpdater(installation, "-c -updateHost=" + Helpers.FileUrl(Helpers.NewFolder()), Helpers.NewFolder()));
		}

		[Fact]
		public void AnInvalidArgumentIsLoggedAndEndsWithFive()
		{
			string installation = Helpers.NewInstallation();
			string data = Helpers.NewFolder();
			Assert.Equal(5, RunUpdater(installation, "-nonsense", data));
			string log = File.ReadAllText(Path.Combine(data, "DalnoVan", "Logs", "updatelog.txt"));
			Assert.Contains("Invalid argument: -nonsense", log);
		}

		[Fact]
		public void AnUpdateStopsTheClientInstallsThePatchAndStartsItAgain()
		{
			string installation = Helpers.NewInstallation();
			Client.Prepare(true);
			string data = Client.DataFolder;
			string newVersion = File.ReadAllText(Path.Combine(Helpers.UpdateHostFolder, "VERSION"));
			Process client = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "", installation, data);
			Assert.True(Helpers.WaitForWindow("DalnoVan", 30));

			// Processes that end while the updater looks through the running ones for the client
			Process ending = Helpers.Run("bash", "-c 'while :; do /bin/true; done'", "/", null);
			try
			{
				// The updater hands the work to a copy of itself in the temporary folder.
				Assert.Equal(6, RunUpdater(installation, "-restart -rargs -hide, -updateHost=" + Helpers.FileUrl(Helpers.UpdateHostFolder), data));
				Assert.True(client.WaitForExit(60000));
				Assert.True(Helpers.WaitFor(() => File.ReadAllText(Path.Combine(installation, "VERSION")) == newVersion, 30));
			}
			finally
			{
				ending.Kill();
			}
			Assert.True(Helpers.WaitFor(() => Helpers.FindProcess("DalnoVan.exe", "-hide", "-noupdatecheck") != 0, 30));

			int restarted = Helpers.FindProcess("DalnoVan.exe", "-hide", "-noupdatecheck");
			// Its window is there once it answers second starts
			Assert.True(Helpers.WaitForWindow("DalnoVan", 30));
			Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-exit", installation, data).WaitForExit();
			Assert.True(Helpers.WaitFor(() => !Directory.Exists("/proc/" + restarted), 30));
		}
	}
}
