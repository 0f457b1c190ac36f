/*
 * Test helpers: a folder set up as an installation of the programs, a data folder of its own for
 * each run, the programs started as their users start them, and waiting for a condition.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DalnoVan.Tests
{
	internal static class Helpers
	{
		private static string display;

		/// <summary>
		/// The X display of the programs the tests start, a server of their own, so that their
		/// windows are told apart from the windows of the clients that run in the test process.
		/// </summary>
		private static string Display
		{
			get
			{
				if (display != null)
					return display;
				// Xvfb picks a free display and writes its number once it takes connections. It doesn't
				// reset when its last client leaves, which would drop a program that is just connecting,
				// such as the client that the updater starts again as it ends.
				ProcessStartInfo info = new ProcessStartInfo("Xvfb", "-displayfd 1 -noreset -screen 0 1280x1024x24 -nolisten tcp");
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.RedirectStandardError = true;
				Process server = Process.Start(info);
				AppDomain.CurrentDomain.ProcessExit += delegate { server.Kill(); };
				return display = ":" + server.StandardOutput.ReadLine();
			}
		}

		public static string TestFolder
		{
			get { return Path.GetDirectoryName(typeof(Helpers).Assembly.Location); }
		}

		public static string RepositoryFolder
		{
			get
			{
				string dir = TestFolder;
				while (!Directory.Exists(Path.Combine(dir, "stubs")))
				{
					dir = Path.GetDirectoryName(dir);
				}
				return dir;
			}
		}

		public static string UpdateHostFolder
		{
			get { return Path.Combine(RepositoryFolder, "stubs", "updatehost"); }
		}

		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "dalnovan-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// A folder holding the client, the library and the updater, as an installation has them.
		/// </summary>
		public static string NewInstallation()
		{
			string dir = NewFolder();
			foreach (string file in Directory.GetFiles(TestFolder))
			{
				string name = Path.GetFileName(file);
				if (name.StartsWith("DalnoVan", StringComparison.Ordinal) && !name.StartsWith("DalnoVan.Tests", StringComparison.Ordinal)
					|| name.StartsWith("System.", StringComparison.Ordinal) || name == "VERSION")
				{
					File.Copy(file, Path.Combine(dir, name));
				}
			}
			Run("chmod", "+x DalnoVan.exe DalnoVanUpdater.exe", dir, null).WaitForExit();
			return dir;
		}

		/// <summary>
		/// Starts a program in a folder, with its own data folder when one is given, which also
		/// serves as its temporary folder: the client's single-instance socket lives there, so
		/// that clients of other test runs on the machine don't take this one's second starts.
		/// </summary>
		public static Process Run(string program, string arguments, string folder, string dataFolder)
		{
			ProcessStartInfo info = new ProcessStartInfo(program, arguments);
			info.WorkingDirectory = folder;
			info.UseShellExecute = false;
			info.EnvironmentVariables["DISPLAY"] = Display;
			if (dataFolder != null)
			{
				info.EnvironmentVariables["XDG_DATA_HOME"] = dataFolder;
				info.EnvironmentVariables["XDG_CONFIG_HOME"] = dataFolder;
				info.EnvironmentVariables["TMPDIR"] = dataFolder;
			}
			return Process.Start(info);
		}

		public static bool WaitFor(Func<bool> condition, int seconds)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < end)
			{
				if (condition())
					return true;
				Thread.Sleep(100);
			}
			return condition();
		}

		/// <summary>
		/// The id of a running process whose command line holds the given words in that order, or
		/// 0 when none runs.
		/// </summary>
		public static int FindProcess(params string[] words)
		{
			string wanted = string.Join("\0", words);
			foreach (string dir in Directory.GetDirectories("/proc"))
			{
				int pid;
				if (!int.TryParse(Path.GetFileName(dir), out pid))
					continue;
				try
				{
					if (File.ReadAllText(Path.Combine(dir, "cmdline")).Contains(wanted))
						return pid;
				}
				catch (Exception)
				{
				}
			}
			return 0;
		}

		/// <summary>
		/// Waits until a window with that title shows, the sign that a client has started.
		/// </summary>
		public static bool WaitForWindow(string title, int seconds)
		{
			return WaitFor(() =>
			{
				Process search = Run("xdotool", "search --name \"^" + title + "$\"", "/", null);
				search.WaitForExit();
				return search.ExitCode == 0;
			}, seconds);
		}

		/// <summary>
		/// Presses a key in the one shown window of that title; false while none shows. The key goes
		/// to the focused window rather than to the one found, so that its release isn't lost when
		/// the window closes on the press: a key left down spoils what the next program is sent.
		/// </summary>
		public static bool Press(string title, string key)
		{
			return Shell("xdotool search --onlyvisible --name \"^" + title + "$\" windowfocus --sync && xdotool key " + key);
		}

		/// <summary>
		/// Presses a key in every shown window of that one-word title: the one in front takes it,
		/// where a dialog and the window it belongs to have the same title.
		/// </summary>
		public static void PressAll(string title, string key)
		{
			Shell("for w in $(xdotool search --onlyvisible --name ^" + title + "$); do xdotool windowfocus --sync $w key " + key + "; done");
		}

		/// <summary>
		/// Runs a shell command line on the tests' display; true when it succeeds.
		/// </summary>
		public static bool Shell(string command)
		{
			Process bash = Run("bash", "-c '" + command + "'", "/", null);
			bash.WaitForExit();
			return bash.ExitCode == 0;
		}

		/// <summary>
		/// A member of an object that the code keeps to itself (a control, a handler).
		/// </summary>
		public static T Get<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
		}

		public static object Call(object target, string method, params object[] arguments)
		{
			foreach (System.Reflection.MethodInfo info in target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
			{
				if (info.Name == method && info.GetParameters().Length == arguments.Length)
					return info.Invoke(target, arguments);
			}
			throw new MissingMethodException(method);
		}

		public static string FileUrl(string folder)
		{
			return "file://" + folder.TrimEnd('/') + "/";
		}
	}
}
