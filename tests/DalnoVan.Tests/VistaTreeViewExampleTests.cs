using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DalnoVan.MiscControls;
using Xunit;

namespace DalnoVan.Tests
{
	public class VistaTreeViewExampleTests
	{
		[Fact]
		public void TheExampleTreeSwallowsLeftDoubleClicksFromVersionSixOn()
		{
			// On the tests' UI thread: the first thread to make a control keeps the one through which
			// every BackgroundWorker reports back
			Ui.Run(() =>
			{
				Form form = DalnoVan.MiscControls.Example.Program.CreateForm();
				VistaTreeView tree = (VistaTreeView)form.Controls[0];
				form.Show();
				Application.DoEvents();
				int doubleClicks = 0;
				tree.DoubleClick += delegate { doubleClicks++; };
				TreeNode documents = tree.Nodes[0];
				Rectangle bounds = documents.Bounds;
				IntPtr position = (IntPtr)((bounds.Y + bounds.Height / 2) << 16 | (bounds.X + 5));
				MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);

				// WM_LBUTTONDOWN, WM_LBUTTONUP, WM_LBUTTONDBLCLK, WM_LBUTTONUP: what a double-click sends.
				foreach (int message in new int[] { 0x201, 0x202, 0x203, 0x202 })
				{
					wndProc.Invoke(tree, new object[] { Message.Create(tree.Handle, message, (IntPtr)(message == 0x202 ? 0 : 1), position) });
					Application.DoEvents();
				}

				bool swallowed = Environment.OSVersion.Version.Major >= 6;
				Assert.Equal(swallowed ? 0 : 1, doubleClicks);
				Assert.Equal(!swallowed, documents.IsExpanded);
				form.Dispose();
			});
		}
	}
}
