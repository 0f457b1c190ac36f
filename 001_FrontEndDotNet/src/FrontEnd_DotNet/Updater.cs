/*
 * Starts an external updater process either to check for updates with -c or to apply them with
 * -restart. In restart mode it can also pass along arguments for the restart. A non-null
 * urlOverride adds an -updateHost argument for a different update host.
 */
namespace FrontEnd_DotNet
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Text;

	public partial class Updater
	{
		public static string urlOverride;

		public static void runUpdater ()
		{
			Updater.runUpdaterHelper(false);
		}

		public static bool isUpdateNeeded ()
		{
			return Updater.runUpdaterHelper(true);
		}

		private static Process runUpdaterHelper (bool checkOnly, string updaterBinary, string[] restartArgs)
		{
			int i;
			ProcessStartInfo info = new ProcessStartInfo();
			info.FileName = updaterBinary;
			StringBuilder args = new StringBuilder();
			if (checkOnly)
			{
				args.Append(" -c ");
			}
			else
			{
				args.Append("-restart ");
				if (restartArgs != null)
				{
					// Each restart argument is trimmed and followed by a comma, so ["a ", "b"]
					// becomes -rargs "a,b,".
					args.Append(" -rargs \"");
					for (i = 0; i < restartArgs.Length; i++)
					{
						args.Append(restartArgs[i].Trim());
						args.Append(",");
					}
					args.Append("\"");
				}
			}
			if (Updater.urlOverride != null)
			{
				args.Append(" \"-updateHost=" + Updater.urlOverride + "\" ");
			}
			// The updater runs with its own folder as the working directory and is started
			// directly rather than through the shell.
			info.WorkingDirectory = Directory.GetParent(updaterBinary).FullName;
			info.UseShellExecute = false;
			info.Arguments = args.ToString();
			return Process.Start(info);
		}
	}
}
