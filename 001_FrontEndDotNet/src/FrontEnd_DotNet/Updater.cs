namespace FrontEnd_DotNet
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Text;
	using StringBuilder = System.Text.StringBuilder;
	using Process = System.Diagnostics.Process;
	using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
	using Directory = System.IO.Directory;

	public partial class Updater
	{
		public static string urlOverride;

		public static void runUpdater ()
		{
			Updater.runUpdaterHelper(false);
			return;
		}

		public static bool isUpdateNeeded ()
		{
			bool flag = Updater.runUpdaterHelper(true);
			return flag;
		}

		private static Process runUpdaterHelper (bool checkOnly, string updaterBinary, string[] restartArgs)
		{
			StringBuilder args = null;
			ProcessStartInfo info = null;
			int i;
			Process updaterProc = null;
			args = null;
			info = new ProcessStartInfo();
			info.FileName = updaterBinary;
			args = new StringBuilder();
			if (checkOnly)
			{
				args.Append(" -c ");
			}
			else
			{
				args.Append("-restart ");
				if (restartArgs != null)
				{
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
			info.WorkingDirectory = Directory.GetParent(updaterBinary).FullName;
			info.UseShellExecute = false;
			info.Arguments = args.ToString();
			updaterProc = Process.Start(info);
			return updaterProc;
		}
	}
}
