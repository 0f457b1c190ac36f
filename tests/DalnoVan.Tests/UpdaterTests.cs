/*
 * Runs the updater executable as a separate process against a fresh installation and data folder,
 * checking its exit codes, its log and the requests it sends. RunUpdater starts it and waits for
 * its exit code. Serve runs a loopback HTTP server on a background thread and adds each request
 * line to a list that the tests read once the updater is done. The update test also starts the
 * client, then runs an endless shell loop so that processes keep ending while the updater scans
 * them; a finally block kills that loop.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace DalnoVan.Tests
{
	public class UpdaterTests
	{
		/// <summary>
		/// Waits for the process to end before reading ExitCode, so every exit-code assert sees the
		/// finished updater.
		/// </summary>
		private static int RunUpdater(string installation, string arguments, string data)
		{
			Process updater = Helpers.Run(Path.Combine(installation, "DalnoVanUpdater.exe"), arguments, installation, data);
			updater.WaitForExit();
			return updater.ExitCode;
		}

		/// <summary>
		/// A web server on this machine, for the updater as its update server or its proxy: it
		/// serves the files of the folder by name, and keeps the first line of every request.
		/// </summary>
		private static List<string> Serve(string folder, out int port)
		{
			// Port 0 lets the system pick a free port, which is read back from LocalEndpoint and
			// handed to the caller.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			port = ((IPEndPoint)listener.LocalEndpoint).Port;
			List<string> requests = new List<string>();
			// A background thread, so the endless accept loop does not keep the test process
			// alive.
			new Thread(() =>
			{
				while (true)
				{
					using (TcpClient client = listener.AcceptTcpClient())
					using (NetworkStream stream = client.GetStream())
					{
						StreamReader reader = new StreamReader(stream, Encoding.ASCII);
						string request = reader.ReadLine();
						// Guards the list because this server thread adds to it while the test
						// thread holds it.
						lock (requests)
							requests.Add(request);
						// Reads the remaining headers up to the blank line, so the response is
						// written only after the whole request has arrived.
						while (!string.IsNullOrEmpty(reader.ReadLine()))
						{
						}
						// Turns the request target into a file name, e.g. "GET /patch?version=1
						// HTTP/1.1" gives "/patch?version=1", then "/patch", then the file "patch"
						// in the folder.
						string file = Path.Combine(folder, Path.GetFileName(request.Split(' ')[1].Split('?')[0]));
						// A missing file gets an empty body and a 404 status.
						byte[] body = File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
						byte[] head = Encoding.ASCII.GetBytes((File.Exists(file) ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
							+ "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
						stream.Write(head, 0, head.Length);
						stream.Write(body, 0, body.Length);
					}
				}
			}) { IsBackground = true }.Start();
			return requests;
		}

		[Fact]
		public void TheUpdateServerIsAskedOverHttpsUnlessAHostIsGiven()
		{
			string installation = Helpers.NewInstallation();
			int port;
			List<string> requests = Serve(Helpers.UpdateHostFolder, out port);
			string proxy = "http://127.0.0.1:" + port;
			// Both proxy variables point at the local server, and env passes them to mono. The
			// single expected line shows that the updater tunnels to port 443 through the proxy
			// and sends no other request.
			Process updater = Helpers.Run("env", "http_proxy=" + proxy + " https_proxy=" + proxy + " mono DalnoVanUpdater.exe -c", installation, Helpers.NewFolder());
			updater.WaitForExit();
			Assert.Equal(new[] { "CONNECT updates.example:443 HTTP/1.1" }, requests);
		}

		[Fact]
		public void ACheckOfAnUpdateFolderThatCantBeReadEndsWithThree()
		{
			string installation = Helpers.NewInstallation();
			// A file URL to a new, empty folder serves as the update host.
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
			string oldVersion = File.ReadAllText(Path.Combine(installation, "VERSION")).Trim();
			int port;
			List<string> requests = Serve(Helpers.UpdateHostFolder, out port);
			Process client = Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "", installation, data);
			Assert.True(Helpers.WaitForWindow("DalnoVan", 30));

			// Processes that end while the updater looks through the running ones for the client
			Process ending = Helpers.Run("bash", "-c 'while :; do /bin/true; done'", "/", null);
			try
			{
				// The updater hands the work to a copy of itself in the temporary folder.
				Assert.Equal(6, RunUpdater(installation, "-restart -rargs -hide, -updateHost=http://127.0.0.1:" + port + "/", data));
				// The updater must have stopped the client within 60 seconds.
				Assert.True(client.WaitForExit(60000));
				Assert.True(Helpers.WaitFor(() => File.ReadAllText(Path.Combine(installation, "VERSION")) == newVersion, 30));
				// The copy that updates asks for the patch of the installed version
				Assert.Contains("GET /patch?version=" + oldVersion + " HTTP/1.1", requests);
			}
			finally
			{
				ending.Kill();
			}
			// The restarted client is found by its arguments, and FindProcess gives a nonzero id
			// once it runs.
			Assert.True(Helpers.WaitFor(() => Helpers.FindProcess("DalnoVan.exe", "-hide", "-noupdatecheck") != 0, 30));

			int restarted = Helpers.FindProcess("DalnoVan.exe", "-hide", "-noupdatecheck");
			// Its window is there once it answers second starts
			Assert.True(Helpers.WaitForWindow("DalnoVan", 30));
			Helpers.Run(Path.Combine(installation, "DalnoVan.exe"), "-exit", installation, data).WaitForExit();
			// The /proc entry for the id disappears once the restarted client has ended after the
			// "-exit" start.
			Assert.True(Helpers.WaitFor(() => !Directory.Exists("/proc/" + restarted), 30));
		}
	}
}
