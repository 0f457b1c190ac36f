using System.Diagnostics;
using System.IO;
using FrontEnd_DotNet;
using Xunit;

namespace DalnoVan.Tests
{
	public class ClientStartTests
	{
		[Fact]
		public void ExitOnTheCommandLineClosesTheRunningClient()
		{
			string installation = Helpers.NewInstallation();
			Client.Prepare(true);
			string data = Client.DataFolder;
			Process client = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-noupdatecheck", installation, data);
			Assert.True(Helpers.WaitForWindow("DalnoVan", 30));

			Process second = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-exit", installation, data);
			Assert.True(second.WaitForExit(30000));
			Assert.True(client.WaitForExit(30000));
		}

		[Fact]
		public void IsUpdateNeededAsksTheUpdaterBesideTheClient()
		{
			string host = Helpers.NewFolder();
			FrontEnd_DotNet.Updater.urlOverride = Helpers.FileUrl(host);
			File.Copy(Path.Combine(Helpers.TestFolder, "VERSION"), Path.Combine(host, "VERSION"));
			Assert.False(FrontEnd_DotNet.Updater.isUpdateNeeded());

			File.WriteAllText(Path.Combine(host, "VERSION"), "99.0.0");
			Assert.True(FrontEnd_DotNet.Updater.isUpdateNeeded());
			FrontEnd_DotNet.Updater.urlOverride = null;
		}
	}
}
