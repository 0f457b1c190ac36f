/*
 * Stand-ins of the Windows calls that Module1 makes: shell32's SHChangeNotify, which tells
 * Explorer that a file or the file associations changed (no Explorer runs here to be told), and
 * kernel32's DeleteFiber on a handle kept in SafetyNet.Mutex (no kernel objects here to free);
 * and of C++/CLI's msclr::lock (msclr/lock.h), which holds an object's Monitor while it lives.
 */
internal unsafe partial class Module1
{
	internal static void SHChangeNotify(int wEventId, uint uFlags, void* dwItem1, void* dwItem2)
	{
	}

	internal static void DeleteFiber(void* lpFiber)
	{
	}
}

namespace msclr
{
	internal sealed class @lock : System.IDisposable
	{
		private object target;

		public @lock(object target)
		{
			System.Threading.Monitor.Enter(target);
			this.target = target;
		}

		public void Dispose()
		{
			if (target != null)
			{
				System.Threading.Monitor.Exit(target);
				target = null;
			}
		}
	}
}
