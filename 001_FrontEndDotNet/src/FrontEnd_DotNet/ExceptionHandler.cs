namespace FrontEnd_DotNet
{
	using System;
	using Environment = System.Environment;

	public partial class ExceptionHandler
	{
		private static object @lock;

		static ExceptionHandler ()
		{
			ExceptionHandler.@lock = new object();
			return;
		}

		public static void UnhandledException (object sender, UnhandledExceptionEventArgs e)
		{
			Exception exception = null;
			exception = (Exception)e.ExceptionObject;
			ExceptionHandler.fatalError(null, 0, exception.Message, exception, 0);
			return;
		}

		public static void ThreadException (object sender, System.Threading.ThreadExceptionEventArgs t)
		{
			Exception exception = null;
			exception = t.Exception;
			ExceptionHandler.fatalError(null, 0, exception.Message, exception, 0);
			return;
		}

		public static void fatalError (Exception exception)
		{
			ExceptionHandler.fatalError(null, 0, exception.Message, exception, 0);
			return;
		}

		public static void fatalError (string message, Exception exception)
		{
			string text = null;
			text = message + ": " + exception.Message;
			ExceptionHandler.fatalError(null, 0, text, exception, 0);
			return;
		}
	}
}
