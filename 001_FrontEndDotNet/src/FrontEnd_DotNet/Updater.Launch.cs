namespace FrontEnd_DotNet
{
	using System;
	using System.Diagnostics;
	using System.IO;

	public partial class Updater
	{
		/// <summary>
		/// The updater sits beside DalnoVan.exe. A check waits for its answer: exit code 1 means an
		/// update is available. Otherwise it is left to stop this program, patch it and start it
		/// again with the same arguments.
		/// </summary>
		private static bool runUpdaterHelper (bool checkOnly)
		{
			string updaterBinary = Path.Combine(Path.GetDirectoryName(typeof(Updater).Assembly.Location), "DalnoVanUpdater.exe");
			string[] commandLine = Environment.GetCommandLineArgs();
			string[] restartArgs = null;
			if (commandLine.Length > 1)
			{
				restartArgs = new string[commandLine.Length - 1];
				Array.Copy(commandLine, 1, restartArgs, 0, restartArgs.Length);
			}
			Process updaterProc = Updater.runUpdaterHelper(checkOnly, updaterBinary, restartArgs);
			if (!checkOnly)
			{
				return true;
			}
			updaterProc.WaitForExit();
			return updaterProc.ExitCode == 1;
		}
	}
}
