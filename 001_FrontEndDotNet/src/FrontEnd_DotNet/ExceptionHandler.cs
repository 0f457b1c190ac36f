/*
 * Routes uncaught exceptions into one five-argument fatalError overload, passing null and zero for
 * the leading and trailing arguments. The exceptions come from the AppDomain and Windows Forms
 * thread events or from explicit calls. Every path passes along the exception's message, and one
 * overload puts a caller-supplied message in front of it.
 */
namespace FrontEnd_DotNet
{
	using System;

	public partial class ExceptionHandler
	{
		private static object @lock;

		static ExceptionHandler ()
		{
			ExceptionHandler.@lock = new object();
		}

		public static void UnhandledException (object sender, UnhandledExceptionEventArgs e)
		{
			Exception exception = (Exception)e.ExceptionObject;
			ExceptionHandler.fatalError(null, 0, exception.Message, exception, 0);
		}

		public static void ThreadException (object sender, System.Threading.ThreadExceptionEventArgs e)
		{
			Exception exception = e.Exception;
			ExceptionHandler.fatalError(null, 0, exception.Message, exception, 0);
		}

		public static void fatalError (Exception exception)
		{
			ExceptionHandler.fatalError(null, 0, exception.Message, exception, 0);
		}

		public static void fatalError (string message, Exception exception)
		{
			// For example, the message "Load" and an exception message "denied" give "Load:
			// denied".
			string text = message + ": " + exception.Message;
			ExceptionHandler.fatalError(null, 0, text, exception, 0);
		}
	}
}
