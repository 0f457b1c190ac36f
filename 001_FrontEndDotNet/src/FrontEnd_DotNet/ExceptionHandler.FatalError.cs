namespace FrontEnd_DotNet
{
	using System;
	using System.IO;
	using System.Windows.Forms;

	public partial class ExceptionHandler
	{
		/// <summary>
		/// The end of every fatal error: the error goes to the log in the Logs folder, the user is
		/// shown it, and the program ends.
		/// </summary>
		public static void fatalError (string file, int line, string message, Exception exception, int code)
		{
			lock (ExceptionHandler.@lock)
			{
				string text = message;
				if (exception != null)
				{
					text = text + Environment.NewLine + exception.ToString();
				}
				try
				{
					string logDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\DalnoVan\\Logs";
					Directory.CreateDirectory(logDir);
					File.AppendAllText(logDir + "\\errorlog.txt", DateTime.Now.ToString("u") + " " + text + Environment.NewLine);
				}
				catch (Exception)
				{
				}
				MessageBox.Show("DalnoVan has encountered a problem and needs to close.\n\n" + message, "DalnoVan", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Environment.Exit(1);
			}
		}

		/// <summary>
		/// The engine's fatal file errors end the same way.
		/// </summary>
		internal static unsafe void fatalError (string file, int line, string message, Exception exception, SafetyNet.FileList* files)
		{
			fatalError(file, line, message, exception, 0);
		}
	}
}
