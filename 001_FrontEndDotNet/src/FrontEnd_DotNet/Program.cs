/*
 * Starts the program: it turns on visual styles, routes exceptions from the UI thread and from
 * elsewhere to ExceptionHandler, then hands the arguments to a SingleInstanceController.
 */
namespace FrontEnd_DotNet
{
	using System;
	using System.Windows.Forms;

	internal static class Program
	{
		[STAThread]
		private static void Main (string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(ExceptionHandler.ThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ExceptionHandler.UnhandledException);
			new SingleInstanceController(true).Run(args);
		}
	}
}
